/*
 * Serves lookup rows and a few actions for movement and recruitment screens. Each method takes one
 * parameter string and returns rows as lists of column-name-to-value dictionaries. Most methods
 * build SQL text, keep only effective-dated rows whose StartDate and EndDate strings cover today,
 * and run the query through either the IDatabase from DatabaseFactory or a DbAccess built from the
 * "SolreraDataAccess" configuration section. Filter strings become WhereClause items through
 * DictionaryData, and ConstructSQLQueryWhereClause returns the WHERE text while filling a
 * parameter array by ref, which must then be the array given to ExecuteToDictionary. CekPosVacant
 * writes payroll flags and SendMail sends mail instead of only reading, and no method keeps state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Business.WorkFlow;
using SoldeVex.PriveBex.Core.MailUtility;
using SoldeVex.PriveBex.Service.Data.Contract;
using System.Configuration;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Business.AuthorizationObject;
using System.IO;
using SoldeVex.PriveBex.Core.Application.Message;

using SoldeVex.PriveBex.Implementation.TM.Validation;


namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// PDSMOVEMPOFFICE
        /// Get Employee Office
        /// </summary>

        public List<Dictionary<string, object>> PDSMOVEMPOFFICE(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            string error = string.Empty;
            List<Dictionary<string, object>> dgvSource = new List<Dictionary<string, object>>();
            // Today's date string is spliced into the query and compared as text with StartDate
            // and EndDate, so only rows whose validity range covers today are returned; this works
            // because text order matches date order only while both sides share the same
            // fixed-width format.
            string dtNow = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            string strWhere = "";
            // Only a non-empty value adds the area condition; an empty string returns the valid
            // offices of every area.
            if (_params != "")
            {
                // The area value passes through EscapeSqlLiteral before it is placed between
                // quotes, and the clause is appended after strData because that text ends inside
                // its WHERE.
                strWhere = " AND OFC.EmployeeArea = '" + EscapeSqlLiteral(_params) + "' ";
            }
            string strData = @" SELECT OFC.EmployeeOffice  ,
            OFC.EmployeeOfficeDesc ,
            OFC.EmployeeArea
 FROM dbo.PCMEPEMPOFF OFC WITH (NOLOCK)
 WHERE OFC.StartDate <= '" + dtNow + @"'
 AND OFC.EndDate >= '" + dtNow + @"'";
            IEnumerable<Dictionary<string, object>> fetchResult
                = database.GetDataDictionaryByQuery(strData + strWhere, ref error);
            // When the fetch yields no rows the pre-built empty list is kept, so callers get an
            // empty list rather than null.
            if (fetchResult.Count() > 0)
            {
                dgvSource = fetchResult.ToList();
            }
            // GetDataDictionaryByQuery reports failure through the ref string, so the check has to
            // follow the fetch; any non-empty text is raised as a plain Exception instead of being
            // returned as an empty list.
            if (error != "")
            {
                throw new Exception(error);
            }
            return dgvSource;
        }
        /// <summary>
        /// PDSMOVEMPPYGRADE
        /// Get Payroll Grade
        /// </summary>

        public List<Dictionary<string, object>> PDSMOVEMPPYGRADE(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            string error = string.Empty;
            List<Dictionary<string, object>> dgvSource = new List<Dictionary<string, object>>();
            string dtNow = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            string strWhere = "";
            if (_params != "")
            {
                // Same pattern as the office lookup: a non-empty value keeps only grades of that
                // PayrollClass, and an empty one returns all grades valid today.
                strWhere = " AND GRAD.PayrollClass = '" + EscapeSqlLiteral(_params) + "' ";
            }
            string strData = @"SELECT  GRAD.PayrollGrade ,
        GRAD.PayrollGradeDescription ,
        GRAD.PayrollClass
FROM    dbo.PHRPYPGRAD GRAD WITH ( NOLOCK )
 WHERE GRAD.StartDate <= '" + dtNow + @"'
 AND GRAD.EndDate >= '" + dtNow + @"'";
            IEnumerable<Dictionary<string, object>> fetchResult
                = database.GetDataDictionaryByQuery(strData + strWhere, ref error);
            if (fetchResult.Count() > 0)
            {
                dgvSource = fetchResult.ToList();
            }
            return dgvSource;
        }
        /// <summary>
        /// PDSMOVTYPE
        /// Get Movement Type
        /// </summary>

        public List<Dictionary<string, object>> PDSMOVTYPE(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            string error = string.Empty;
            List<Dictionary<string, object>> dgvSource = new List<Dictionary<string, object>>();
            string dtNow = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            string strWhere = "";
            string paraName = "";
            // _params is not a movement type but the name of a PCMEPGENPARAM row whose Value1
            // lists the allowed types.
            if (_params != "")
            {
                paraName = _params;
            }
            // The SQL splits that row's Value1 on commas with fnUtilSplit into the table variable
            // @Temp, then returns the movement types listed there that are valid today; for
            // example a Value1 of "A1,B2" gives at most the two types A1 and B2, and a parameter
            // row that is absent gives no rows.
            string strData = @"DECLARE @Temp AS TABLE ( Code VARCHAR(8) ) 
INSERT  @Temp
        SELECT  *
        FROM    dbo.fnUtilSplit(( SELECT    PRM.Value1
                                  FROM      dbo.PCMEPGENPARAM PRM WITH ( NOLOCK )
                                  WHERE     Parameter = '" + EscapeSqlLiteral(paraName) + @"'), ',')

SELECT  TYP.MovementType,TYP.MovementTypeDescription
FROM    PCMEPMOVTYP TYP WITH ( NOLOCK )
WHERE   TYP.MovementType IN ( SELECT    *
                              FROM      @Temp ) 
        AND TYP.StartDate <= '" + dtNow + @"'
 AND TYP.EndDate >= '" + dtNow + @"'";
            // strWhere is never set in this method, so the query runs exactly as built above.
            IEnumerable<Dictionary<string, object>> fetchResult
                = database.GetDataDictionaryByQuery(strData + strWhere, ref error);
            if (fetchResult.Count() > 0)
            {
                dgvSource = fetchResult.ToList();
            }
            return dgvSource;
        }

        public List<Dictionary<string, object>> GetAllJobReq(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            // The NOLOCK hint is SQL Server syntax, so it is blanked for any other DatabaseType
            // named in the config section; the methods below repeat the same switch.
            string strwithnolock = " WITH (nolock)";
            // The section provides both the database type and the connection details for DbAccess;
            // if the section is missing or of another type, the as-cast yields null and the next
            // line throws NullReferenceException.
            DataConfigSection sourceSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string dbtype = sourceSection.DatabaseType;
            if (dbtype != "SQLServer")
            {
                strwithnolock = "";
            }

            string error = string.Empty;
            StringBuilder query_select = new StringBuilder();
            string date_now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Lists the qualifications of one job, taken from positions in PHROM0006 for the job
            // in _params that are vacant ('V'), published ('1') and valid today. These are joined
            // to the job's requirements of QualType '0001' valid today and to their descriptions.
            // Because the joins are LEFT JOINs, a position without requirements still yields a row
            // whose Sequence and description are null. A job with several vacant positions repeats
            // its qualifications once per position.
            string query_sel_st = @" SELECT  p.ObjectID AS PositionID, 
   p.Job AS JobID ,
   req.Sequence ,
   des_q.ObjectDescription
FROM    PHROM0006 AS p" + strwithnolock +
"       LEFT JOIN PHROM0001 AS des_p " + strwithnolock + @"ON p.ObjectID = des_p.ObjectID
                                                    AND des_p.ObjectClass = 'P'
       LEFT JOIN PHROM0008 AS req ON req.ObjectID = p.Job
                                                  AND req.StartDate <= '" + date_now + @"'
                                                  AND req.EndDate >= '" + date_now + @"'
                                                  AND req.ObjectClass = 'J'
                                                  AND req.QualType = '0001' 
      LEFT JOIN PHROM0001 AS des_q ON req.Qualification = des_q.ObjectID
                                                   AND des_q.ObjectClass = 'Q'
WHERE   p.VacancyStatus = 'V'
        AND p.Job = '" + EscapeSqlLiteral(_params) + @"'
        AND p.RecPublish = '1'
        AND p.StartDate <= '" + date_now + @"'
        AND p.EndDate >= '" + date_now + "'";

            // Nothing is bound as a parameter here because the job id is already in the SQL text,
            // so both arrays stay empty.
            DbParameter[] param1 = new DbParameter[] { };
            DbParameter[] outputParams = new DbParameter[] { };
            // DbAccess is built from the configured type, server, database and credentials, so
            // this query does not go through the IDatabase created at the top.
            DbAccess dbAccess1 = new DbAccess(sourceSection.DatabaseType, sourceSection.Server, sourceSection.Database, sourceSection.User, sourceSection.Password);

           
          
            query_select.Append(query_sel_st);
            List<Dictionary<string, object>> result = dbAccess1.ExecuteToDictionary(param1, ref outputParams, query_select.ToString(), ref error);
            return result;
        }
        public List<Dictionary<string, object>> PDSRC002(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            List<WhereClause> ltFilterData = new List<WhereClause>();
            ltFilterData = DictionaryData.Instance.GetWhereClauseByString(_params);
            string strwithnolock = " WITH (nolock)";
            DataConfigSection sourceSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string dbtype = sourceSection.DatabaseType;
            if (dbtype != "SQLServer")
            {
                strwithnolock = "";
            }

            string error = string.Empty;
            StringBuilder query_select = new StringBuilder();
            string date_now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Filters are applied to the outer derived table, so they must name the columns of
            // tbl, such as EmployeeID, Position, Job or ApplicantStatus. StartDate and EndDate are
            // reformatted from yyyyMMdd to dd/MM/yyyy; for example "20170901" becomes
            // "01/09/2017", since SUBSTRING from position 0 with length 5 yields only the first
            // four characters. Lookup descriptions are joined only when their own validity range
            // encloses the applicant record's range.
            string query_sel_st = @" SELECT  *
    FROM    ( SELECT DISTINCT
                        r2.EmployeeID ,
    SUBSTRING(r2.StartDate, 7, 8) + '/' + SUBSTRING(r2.StartDate, 5, 2) + '/'
    + SUBSTRING(r2.StartDate, 0, 5) AS StartDate ,
    SUBSTRING( r2.EndDate, 7, 8) + '/' + SUBSTRING( r2.EndDate, 5, 2) + '/'
    + SUBSTRING( r2.EndDate, 0, 5) AS EndDate ,
                        p.ObjectDescription AS Position ,
                        j.ObjectDescription AS Job ,
                        ast.ApplicantStatusDescription AS ApplicantStatus ,
                        aac.ApplicantActionDescription AS ApplicantAction
              FROM      PHRRC0002 AS r2 " + strwithnolock +
        @"      LEFT JOIN PHRRCAPPSTAT AS ast " + strwithnolock + @"ON r2.ApplicantStatus = ast.ApplicantStatus
                                                          AND ast.StartDate <= r2.StartDate
                                                          AND ast.EndDate >= r2.EndDate
       LEFT JOIN PHRRCAPPACT AS aac " + strwithnolock + @" ON r2.ApplicantAction = aac.ApplicantAction
                                                         AND aac.StartDate <= r2.StartDate
                                                         AND aac.EndDate >= r2.EndDate
        LEFT JOIN dbo.PHROM0001 AS p " + strwithnolock + @" ON r2.Position = p.ObjectID
                                                          AND p.StartDate <= r2.StartDate
                                                         AND p.EndDate >= r2.EndDate
                                                         AND p.ObjectClass = 'P'
        LEFT JOIN dbo.PHROM0001 AS j " + strwithnolock + @"ON r2.Job = j.ObjectID
                                                         AND j.StartDate <= r2.StartDate
                                                         AND j.EndDate >= r2.EndDate
                                                         AND j.ObjectClass = 'J'
             ) AS tbl";

            DbParameter[] param1 = new DbParameter[] { };
            DbParameter[] outputParams = new DbParameter[] { };
            DbAccess dbAccess1 = new DbAccess(sourceSection.DatabaseType, sourceSection.Server, sourceSection.Database, sourceSection.User, sourceSection.Password);
            // ConstructSQLQueryWhereClause fills param1 through ref, and the same array goes to
            // ExecuteToDictionary so the placeholders in queryWhere receive their values.
            string queryWhere = database.ConstructSQLQueryWhereClause(ltFilterData, ref param1);

           
            query_select.Append(query_sel_st);
            // The WHERE text is appended only when at least one filter was parsed; with none,
            // every distinct row is returned.
            if (ltFilterData.Count > 0) { query_select.Append(queryWhere); }
            List<Dictionary<string, object>> result = dbAccess1.ExecuteToDictionary(param1, ref outputParams, query_select.ToString(), ref error);
            return result;
        }
        public List<Dictionary<string, object>> PDSRC009(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            List<WhereClause> ltFilterData = new List<WhereClause>();
            ltFilterData = DictionaryData.Instance.GetWhereClauseByString(_params);
            string strwithnolock = " WITH (nolock)";
            DataConfigSection sourceSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string dbtype = sourceSection.DatabaseType;
            if (dbtype != "SQLServer")
            {
                strwithnolock = "";
            }

            string error = string.Empty;
            StringBuilder query_select = new StringBuilder();
            string date_now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Returns applicant activity records from PHRRC0027 with their activity type and
            // status descriptions. Unlike PDSRC002, the dates stay in their stored form and the
            // lookup joins carry no date conditions. Filters again address the columns of the
            // derived table tbl.
            string query_sel_st = @"SELECT  * FROM (SELECT DISTINCT    
    a.EmployeeID ,
    a.StartDate ,
    a.EndDate ,
    a.StartTime ,
    a.EndTime ,
    ad.ActivityTypeDesc ,
    st.ActivityStatusDescription ,
    a.PersonInChargeInternal ,
    a.PersonInChargeExternal ,
    a.Address ,
    a.Score ,
    a.Result ,
    a.Notes ,
    a.CreateBy ,
    a.CreateDate ,
    a.ChangeBy ,
    a.ChangeDate 
  FROM    PHRRC0027 AS a " + strwithnolock +
        @"          LEFT JOIN PHRRCACTIVTYP AS ad " + strwithnolock + @" ON a.ActivityType = ad.ActivityType
          LEFT JOIN PHRRCACTIVSTAT AS st " + strwithnolock + @" ON a.ActivityStatus = st.ActivityStatus) AS tbl";

            DbParameter[] param1 = new DbParameter[] { };
            DbParameter[] outputParams = new DbParameter[] { };
            DbAccess dbAccess1 = new DbAccess(sourceSection.DatabaseType, sourceSection.Server, sourceSection.Database, sourceSection.User, sourceSection.Password);
            string queryWhere = database.ConstructSQLQueryWhereClause(ltFilterData, ref param1);

           
            query_select.Append(query_sel_st);
            // As in PDSRC002, the filter text is added only when filters exist, and param1 carries
            // their values.
            if (ltFilterData.Count > 0) { query_select.Append(queryWhere); }
            List<Dictionary<string, object>> result = dbAccess1.ExecuteToDictionary(param1, ref outputParams, query_select.ToString(), ref error);
            return result;
        }

        public List<Dictionary<string, object>> PDSCUSTROLE(string _params)
        {
            List<Dictionary<string, object>> lstReturn = new List<Dictionary<string, object>>();

            IDatabase database = DatabaseFactory.Create();
            // _params must be "menu,userName". Without a comma, paramCust has a single element and
            // paramCust[1] throws IndexOutOfRangeException; any parts after the second are
            // ignored.
            string[] paramCust = _params.Split(',');
            List<WhereClause> ltFilterData = new List<WhereClause>();
            string strwithnolock = " WITH (nolock)";
            DataConfigSection sourceSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string dbtype = sourceSection.DatabaseType;
            if (dbtype != "SQLServer")
            {
                strwithnolock = "";
            }

            string error = string.Empty;
            StringBuilder query_select = new StringBuilder();
            string date_now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Returns the PCUSTROLE rows for the menu whose RoleId belongs to any role the user
            // holds in SUSERROLE, so a user with two roles gets the rows of both.
            string query_sel_st = @"SELECT  *
    FROM    ( SELECT    *
              FROM      PCUSTROLE
              WHERE     Menu = '" + EscapeSqlLiteral(paramCust[0]) + @"'
                        AND RoleId IN ( SELECT  RoleId
                                        FROM    dbo.SUSERROLE
                                        WHERE   UserName = '" + EscapeSqlLiteral(paramCust[1]) + @"' )
            ) AS tbl";

            DbParameter[] param1 = new DbParameter[] { };
            DbParameter[] outputParams = new DbParameter[] { };
            DbAccess dbAccess1 = new DbAccess(sourceSection.DatabaseType, sourceSection.Server, sourceSection.Database, sourceSection.User, sourceSection.Password);

            string dberror = "";
            // The query runs through the IDatabase from DatabaseFactory; when it returns no rows,
            // lstReturn stays an empty list.
            IEnumerable<Dictionary<string, object>> roles = database.GetDataDictionaryByQuery(query_sel_st, ref dberror);
            if (roles.Count() > 0)
            {
                lstReturn = roles.ToList();
            }
            return lstReturn;
        }


        public List<Dictionary<string, object>> GetAllJobTitle(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            string strwithnolock = " WITH (nolock)";
            DataConfigSection sourceSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string dbtype = sourceSection.DatabaseType;
            if (dbtype != "SQLServer")
            {
                strwithnolock = "";
            }

            string error = string.Empty;
            StringBuilder query_select = new StringBuilder();
            string date_now = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Returns one row per vacant, published position valid today, with descriptions of the
            // position and job plus the job level and job function. These come from PHROM0018 and
            // its lookup tables and are each limited to records valid today. Missing level or
            // function data leaves those columns null because every join is a LEFT JOIN.
            string query_sel_st = @" SELECT  p.ObjectID AS PositionID ,
    p.Job AS JobID ,
    des_p.ObjectDescription AS Position ,
    lv.JobLevelDescription AS JobLevel ,
    od.ObjectDescription  AS Job,
    f.JobFunctionDesc AS JobDescription
FROM    PHROM0006 AS p" + strwithnolock +
@"       LEFT JOIN PHROM0001 AS des_p " + strwithnolock + @"ON p.ObjectID = des_p.ObjectID
                                                    AND des_p.ObjectClass = 'P'
       LEFT JOIN PHROM0018 AS jlv " + strwithnolock + @" ON jlv.ObjectID = p.Job
                                                  AND jlv.StartDate <= '" + date_now + @"'
                                                  AND jlv.EndDate >= '" + date_now + @"'
       LEFT JOIN PHROMJOBLVL AS lv " + strwithnolock + @" ON jlv.JobLevel = lv.JobLevel
                                                   AND lv.StartDate <= '" + date_now + @"'
                                                   AND lv.EndDate >= '" + date_now + @"'
       LEFT JOIN PHROMJOBFUNCT AS f " + strwithnolock + @" ON f.JobFunction = jlv.JobFunction
                                                    AND f.StartDate <= '" + date_now + @"'
                                                    AND f.EndDate >= '" + date_now + @"'
       LEFT JOIN PHROM0001 AS od " + strwithnolock + @" ON od.ObjectID = p.Job
                                                    AND od.ObjectClass='J'
                                                    AND od.StartDate <= '" + date_now + @"'
                                                    AND od.EndDate >= '" + date_now + @"'
WHERE   p.VacancyStatus = 'V'
        AND p.RecPublish = '1'
        AND p.StartDate <= '" + date_now + @"'
       AND p.EndDate >= '" + date_now + @"'";

            DbParameter[] param1 = new DbParameter[] { };
            // With a filter, the base query is wrapped as derived table tbl so that conditions can
            // name its aliases such as Position or JobLevel, and param1 is filled for
            // ExecuteToDictionary; an empty string returns the unfiltered list.
            if (_params != "")
            {
                query_sel_st = " SELECT * FROM (" + query_sel_st + ") AS tbl" + database.ConstructSQLQueryWhereClause(DictionaryData.Instance.GetWhereClauseByString(_params), ref param1);
            }
            DbParameter[] outputParams = new DbParameter[] { };
            DbAccess dbAccess1 = new DbAccess(sourceSection.DatabaseType, sourceSection.Server, sourceSection.Database, sourceSection.User, sourceSection.Password);

            
            query_select.Append(query_sel_st);
            List<Dictionary<string, object>> result = dbAccess1.ExecuteToDictionary(param1, ref outputParams, query_select.ToString(), ref error);
            return result;
        }
        /// <summary>
        /// Marks one employee's payroll record in PHRPA0015 for correction when the payroll link is
        /// switched on, and returns an empty list on every path. The employee, start date and end
        /// date come from the locals below, not from _params.
        /// </summary>
        public List<Dictionary<string, object>> CekPosVacant(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            string payroll = "0";
            List<Dictionary<string, object>> lstReturn = new List<Dictionary<string, object>>();
            List<WhereClause> lstWhereClause = new List<WhereClause>();
            string tableNamePayroll = "PHRPA0002";
            string employeeID = "00000004";
            string sdate = "20170901";
            string edate = "99991231";
            lstWhereClause.Add(new WhereClause() { FieldName = "TableName", Operator = WhereClauseOperator.EqualTo, TargetValue = tableNamePayroll });
            // The Payroll column of the PCMEPMDCON row for table PHRPA0002 decides whether
            // anything is written; without such a row payroll stays "0" and the method returns
            // with no changes.
            var resPayN = database.GetData("PCMEPMDCON", lstWhereClause);
            if (resPayN.Count() > 0)
            {
                payroll = resPayN.FirstOrDefault()["Payroll"].ToString();
            }
            if (payroll == "1")
            {
                //cek approved data
                lstWhereClause.Clear();
                //field data
                lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                //filter
                Dictionary<string, object> resEmpPayD = database.GetData("PHRPA0015", lstWhereClause).FirstOrDefault();
                // An employee with no PHRPA0015 row is left untouched and the empty list is
                // returned.
                if (resEmpPayD == null)
                {
                    return lstReturn;
                }
                lstWhereClause.Clear();
                //insert approved data
                List<SolreraDataField> lstSolreraFields = new List<SolreraDataField>();
                // When the employee's own PaymentUpTo is filled in, it decides whether a retro
                // date is needed; otherwise the current period of the employee's payroll group
                // decides.
                if (resEmpPayD["PaymentUpTo"].ToString() != "")
                {
                    // Only the year and month of sdate are compared, as strings. "20170901" gives
                    // "201709", and against a PaymentUpTo of "201710" the result is negative, so
                    // the change falls in a month already paid and a retro date is considered.
                    if (sdate.Substring(0, 6).CompareTo(resEmpPayD["PaymentUpTo"].ToString()) <= 0)
                    {
                        //update retropay date in function
                        if (resEmpPayD["RetroDate"].ToString() == "" || resEmpPayD["RetroDate"].ToString().CompareTo(sdate) > 0)
                        {
                            resEmpPayD["RetroDate"] = sdate;
                            lstSolreraFields.Clear();
                            lstSolreraFields.Add(new SolreraDataField() { FieldName = "RetroDate", FieldDataType = DataType.String, DataValue = sdate });
                            lstWhereClause.Clear();
                            //field data
                            lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                            // UpdateData writes the new RetroDate to every PHRPA0015 row that has
                            // this EmployeeID.
                            database.UpdateData("PHRPA0015", lstSolreraFields, lstWhereClause);
                        }
                    }


                    ///CorrectStatus is 1

                    lstSolreraFields.Clear();
                    // In this branch CorrectStatus becomes "1" whenever PaymentUpTo is filled in,
                    // whether or not the retro date changed.
                    lstSolreraFields.Add(new SolreraDataField() { FieldName = "CorrectStatus", FieldDataType = DataType.String, DataValue = "1" });
                    lstWhereClause.Clear();
                    //field data
                    lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                    database.UpdateData("PHRPA0015", lstSolreraFields, lstWhereClause);
                }
                else
                {
                    //get payroll group
                    lstWhereClause.Clear();
                    //field data
                    lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                    // Only an employment record starting on or before sdate and ending on or after
                    // edate ("99991231") matches. If none exists, FirstOrDefault returns null and
                    // the next line throws NullReferenceException.
                    lstWhereClause.Add(new WhereClause() { FieldName = "StartDate", Operator = WhereClauseOperator.LessThanOrEqualTo, TargetValue = sdate });
                    lstWhereClause.Add(new WhereClause() { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterThanOrEqualTo, TargetValue = edate });
                    Dictionary<string, object> resEmpGroup = database.GetData("PHRPA0002", lstWhereClause).FirstOrDefault();
                    string payGroup = resEmpGroup["PayrollGroup"].ToString();

                    //get curr payroll group
                    lstWhereClause.Clear();
                    lstWhereClause.Add(new WhereClause() { FieldName = "PayrollGroup", Operator = WhereClauseOperator.EqualTo, TargetValue = payGroup });
                    // The payroll group's control row provides PayrollPeriod, which is compared
                    // with sdate's year and month as in the other branch; if the row is missing,
                    // the index on the next line throws.
                    Dictionary<string, object> resPayG = database.GetData("PHRPYPGCTRL", lstWhereClause).FirstOrDefault();
                    if (sdate.Substring(0, 6).CompareTo(resPayG["PayrollPeriod"].ToString()) <= 0)
                    {
                        // Here the retro date is written without comparing it to the stored
                        // RetroDate, so it is set whenever the group's period has reached the
                        // change month.
                        resPayG["RetroDate"] = sdate;
                        lstSolreraFields.Clear();
                        lstSolreraFields.Add(new SolreraDataField() { FieldName = "RetroDate", FieldDataType = DataType.String, DataValue = sdate });
                        lstWhereClause.Clear();
                        //field data
                        lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                        database.UpdateData("PHRPA0015", lstSolreraFields, lstWhereClause);
                    }

                    ///CorrectStatus is 1

                    lstSolreraFields.Clear();
                    // CorrectStatus is set to "1" in this branch as well, whether or not the retro
                    // date was written.
                    lstSolreraFields.Add(new SolreraDataField() { FieldName = "CorrectStatus", FieldDataType = DataType.String, DataValue = "1" });
                    lstWhereClause.Clear();
                    //field data
                    lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeID });
                    database.UpdateData("PHRPA0015", lstSolreraFields, lstWhereClause);
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// _params must be "tableName,employeeID". The recipient address is read from PHRERECUSER,
        /// and the body is the English message whose code is chosen by the table name.
        /// </summary>
        public List<Dictionary<string, object>> SendMail(string _params)
        {
            IDatabase database = DatabaseFactory.Create();
            List<Dictionary<string, object>> lstReturn = new List<Dictionary<string, object>>();
            List<WhereClause> lstWhereClause = new List<WhereClause>();
            string[] paraSplit = _params.Split(',');
            // Without a comma, paraSplit[1] throws IndexOutOfRangeException before any lookup is
            // made.
            lstWhereClause.Add(new WhereClause() { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = paraSplit[1] });
            var resMail = database.GetData("PHRERECUSER", lstWhereClause);
            if (resMail.Count() > 0)
            {
                string strbody = "";
                MailUtility mailUtil = new MailUtility(database);
                // The table name is compared in upper case, so "phrrc0002" also matches; any other
                // name leaves the body empty, but the mail is still sent.
                if (paraSplit[0].ToUpper() == "PHRRC0002")
                {
                    strbody = GetMessage.GetMessageWithParam("ERECUSTT", "EN", "").text;
                    //compose applicant event
                }
                if (paraSplit[0].ToUpper() == "PHRRC0027")
                {
                    strbody = GetMessage.GetMessageWithParam("ERECUACT", "EN", "").text;
                    //compose applicant event
                }
                // If several PHRERECUSER rows match, only the first row's Email receives the mail,
                // and the subject is always the same fixed text.
                mailUtil.SendMail(resMail.FirstOrDefault()["Email"].ToString(), "create/ Update Data", strbody);
            }
            // The single returned row echoes the EmployeeID whether or not a mail was sent, so the
            // result does not show if a recipient was found.
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("EmployeeID", paraSplit[1]);
            lstReturn.Add(result);
            return lstReturn;
        }


    }
}
