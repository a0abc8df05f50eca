/*
 * Builds row sets for a data-loading service: candidate accounts for bulk user creation, the head
 * positions under an organization object, the day type for a date, and the absence types open to
 * an employee. Each method splits its parameter string and reads fields by position. Queries go
 * through an IDatabase from DatabaseFactory, and the bulk-user method also uses a DbAccess
 * connection built from the "SolreraDataAccess" config section. Results are lists of dictionaries
 * keyed by column name. The bulk-user method chains its steps: password query, permitted roles and
 * profiles, an SQL batch for eligible employees, per-row enrichment, a company filter, then
 * removal of employees who already have a user.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Business.AuthorizationObject;
using System.Text;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Comma-separated fields by position: [0] password mode, [1] company ID or empty, [2]
        /// fixed password for mode "0002", [3] user type, and [4] and [5] for the authorization
        /// lookups, with [5] also the user token. Fewer than six fields throws
        /// IndexOutOfRangeException. The result is empty when no employees are authorized or when
        /// every candidate is filtered out.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> PDSGENERATEMASSUSER(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            var dbParam = new List<WhereClause>();
            // The cast uses `as`, so a missing config section gives null and the DbAccess
            // constructor line then throws NullReferenceException.
            DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess = new DbAccess(
                dataConfigSection.DatabaseType,
                dataConfigSection.Server,
                dataConfigSection.Database,
                dataConfigSection.User,
                dataConfigSection.Password
            );

            StringBuilder SBCommand = new StringBuilder();
            DbParameter[] dataParams = new DbParameter[] { };
            DbParameter[] results = new DbParameter[] { };

            // A single "today" string is used for all four validity checks in the SQL batch, so
            // every table is compared against the same date.
            var tmpDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            List<Dictionary<string, object>> store = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> storeResult = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> storeResultFinal = new List<Dictionary<string, object>>();

            string rolesList = "";

            var splitParam = _params.Split(',');

            // The user resolved from the token supplies ChangeBy on each generated row.
            UserData user = UserData.GetByToken(splitParam[5]);
            string getPassword = "";
            // Three password modes. "0001" is a query for the first 8 characters of a NEWID; it
            // runs once per employee, so each row gets its own value. "0002" returns the literal
            // from field [2]. Any other value is a pattern key in PCMEPPASSPATT, whose QueryString
            // is SQL containing an @EmployeeID placeholder. If no pattern row matches,
            // FirstOrDefault returns null and the indexer throws.
            if (splitParam[0] == "0001")
            {
                getPassword = "select left(NEWID(),8) AS Password";
            }
            else if (splitParam[0] == "0002")
            {
                getPassword = "SELECT '" + EscapeSql(splitParam[2]) + "' AS Password";
            }
            else
            {
                dbParam.Add(new WhereClause() { FieldName = "PasswordPattern", Operator = WhereClauseOperator.Equal, TargetValue = splitParam[0] });
                getPassword = db.GetData("PCMEPPASSPATT", dbParam).FirstOrDefault()["QueryString"].ToString();
            }
            
            // Clearing here keeps the pattern condition out of the general-parameter lookups that
            // reuse this list.
            dbParam.Clear();


            AuthObject authObj = new AuthObject();
            // Only the first row's EmployeeID is used later, as a single string holding the
            // authorized IDs.
            var resultEmpID = authObj.ListEmpIDAuth(splitParam[4], splitParam[5]);
            if (resultEmpID.Count() > 0)
            {

                // PCMEPGENPARAM maps a user type (Value1) to candidate role IDs (Value2).
                dbParam.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "PCMEPUSERGENERATE_ROLEID" });
                dbParam.Add(new WhereClause() { FieldName = "Value1", Operator = WhereClauseOperator.Equal, TargetValue = splitParam[3] });
                var result = db.GetData("PCMEPGENPARAM", dbParam);
                dbParam.Clear();
                if (result.Count() > 0)
                {

                    var roleCount = 0;
                    // A configured role is kept only if some row the caller is permitted to see
                    // contains it. For example, configured roles A, B and C with permitted rows
                    // holding A and C give rolesList "A,C".
                    var roles = GetData.Instance.GetStoreAuth("PCUSTROLEID", "", splitParam[4], splitParam[5]);
                    foreach (var item in result.AsEnumerable())
                    {
                         // Values.Contains checks every column of a row, not one named column.
                         var list = roles.AsParallel().Where(p => p.Values.Contains(item["Value2"].ToString())).ToList();
                        if (list.Count() > 0)
                        {
                            if (roleCount == 0)
                            {
                                rolesList = item["Value2"].ToString();
                            }
                            else
                            {
                                rolesList = rolesList + "," + item["Value2"].ToString();
                            }
                            roleCount++;
                        }

                    }
                }

                // Dropping the last two characters turns the authorized-ID string into the list
                // used in the IN (...) clause. A string shorter than two characters makes
                // Substring throw.
                var empID = resultEmpID.FirstOrDefault()["EmployeeID"].ToString();
                empID = empID.Substring(0, (empID.Length - 2));

                // In the batch, @tbluser first collects employees who already have a user of this
                // type. Active employees (status '01', valid today in PHRPA0001 and PHRPA0002, and
                // present in PHRPA0015) that are not in @tbluser are then selected. Every row
                // comes out with Lock '0', Active '0' and the same Roles string.
                SBCommand.Append(" DECLARE @tbluser TABLE ");
                SBCommand.Append(" (");
                SBCommand.Append("   UserName VARCHAR(100) ,");
                SBCommand.Append("   EmployeeID VARCHAR(100)");
                SBCommand.Append(" );");
                SBCommand.Append(" INSERT  INTO @tbluser ");
                SBCommand.Append("   SELECT DISTINCT ");
                SBCommand.Append("                   s.UserName ,");
                SBCommand.Append("                   ug.EmployeeID");
                SBCommand.Append("   FROM    dbo.SUSER AS s WITH ( NOLOCK )");
                SBCommand.Append("           INNER JOIN dbo.SUSERGENERALDATA AS ug WITH ( NOLOCK ) ON s.UserName = ug.UserName");
                SBCommand.Append("   WHERE   s.UserType = '" + EscapeSql(splitParam[3]) + "'");
                SBCommand.Append("           AND ( ug.EmployeeID IS NOT NULL");
                SBCommand.Append("                   AND ug.EmployeeID != '' ");
                SBCommand.Append("               )");
                // @CommType stays '' unless email-based user names are switched on. In that case
                // the CommunicationType filter further down passes every row, including those with
                // no PHRPA0012 match from the LEFT JOIN.
                SBCommand.Append(" DECLARE @CommType VARCHAR(5) = ''; DECLARE @IsUsingEmail VARCHAR(5) = '' ");
                SBCommand.Append(" SELECT @IsUsingEmail = Value1 FROM dbo.PCMEPGENPARAM WHERE Parameter = 'PCMEPUSERGENERATE_USINGEMAIL' ");
                SBCommand.Append(" IF(@IsUsingEmail = 1) ");
                SBCommand.Append(" BEGIN SELECT @CommType = Value1 FROM dbo.PCMEPGENPARAM WHERE Parameter = 'PCMEPUSERGENERATE_COMMTYPE' END ");
                SBCommand.Append("   SELECT  * from ( ");
                SBCommand.Append("   SELECT  DISTINCT ");
                SBCommand.Append("                   md1.FullName ,");
                SBCommand.Append("                   md1.Picture ,");
                SBCommand.Append("                   md2.EmployeeID ,");
                // With email enabled, the user name is the employee's communication description of
                // the configured type. Otherwise it is the EmployeeID followed by "HR".
                SBCommand.Append("                   CASE WHEN @IsUsingEmail = '1' THEN md12.CommunicationDescription ELSE md2.EmployeeID + 'HR' END AS UserName, ");
                SBCommand.Append("                   md1.ExternalID,");
                SBCommand.Append("                   md2.CompanyID ,");
                SBCommand.Append("                   '" + EscapeSql(splitParam[3]) + "' AS UserType ,");
                SBCommand.Append("                   '" + EscapeSql(rolesList) + "' AS Roles ,");
                SBCommand.Append("                   '' AS PasswordHint ,");
                SBCommand.Append("                   '0' Lock ,");
                SBCommand.Append("                   '0' AS Active");
                SBCommand.Append(" FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )");
                SBCommand.Append("                   INNER JOIN dbo.PHRPA0001 AS md1 WITH ( NOLOCK ) ON md2.EmployeeID = md1.EmployeeID");
                SBCommand.Append("                   INNER JOIN dbo.PHRPA0015 AS md15 WITH ( NOLOCK ) ON md2.EmployeeID = md15.EmployeeID");
                SBCommand.Append("                   LEFT JOIN PHRPA0012 AS md12 WITH (NOLOCK) ON md2.EmployeeID = md12.EmployeeID ");
                SBCommand.Append(" WHERE   md2.EmployeeStatus = '01'");
                SBCommand.Append("        AND md2.StartDate <= '" + tmpDate + "'           ");
                SBCommand.Append("        AND md2.EndDate >= '" + tmpDate + "'           ");
                SBCommand.Append("        AND md1.StartDate <= '" + tmpDate + "'           ");
                SBCommand.Append("        AND md1.EndDate >= '" + tmpDate + "'           ");
                SBCommand.Append("        AND md2.EmployeeID NOT IN ( SELECT EmployeeID           ");
                SBCommand.Append("                                       FROM   @tbluser )           ");
                SBCommand.Append("        AND md15.EmployeeID NOT IN ( SELECT EmployeeID           ");
                SBCommand.Append("                                       FROM   @tbluser )           ");
                SBCommand.Append("        AND (md12.CommunicationType = @CommType OR @CommType = '') ");
                SBCommand.Append("   ) as tbl ");
                SBCommand.Append("        Where  EmployeeID IN (" + empID + " ) ");
                string errorMessage = string.Empty;
                // The returned dictionaries are the same objects that get Password, Profile and
                // ChangeBy added below, and that later end up in the result.
                var allEmployee = dbAccess.ExecuteToDictionary(dataParams, ref results, SBCommand.ToString(), ref errorMessage);
                var profiles = "";
                dbParam.Clear();
                // Profiles are resolved the same way as roles, against PCUSTPROFILEID. The single
                // comma-joined string is given to every employee, and it stays "" when nothing
                // matches.
                dbParam.Add(new WhereClause() { FieldName = "Parameter", Operator = WhereClauseOperator.Equal, TargetValue = "PCMEPUSERGENERATE_PROFILEID" });
                dbParam.Add(new WhereClause() { FieldName = "Value1", Operator = WhereClauseOperator.Equal, TargetValue = splitParam[3] });
                var resultProfile = db.GetData("PCMEPGENPARAM", dbParam);
                if (resultProfile.Count() > 0)
                {
                    var profileCount = 0;
                    var getModelProfile = GetData.Instance.GetStoreAuth("PCUSTPROFILEID", "", splitParam[4], splitParam[5]);
                    if (getModelProfile.Count() > 0)
                    {
                        foreach (var item in resultProfile.AsEnumerable())
                        {
                            var list = getModelProfile.AsParallel().Where(p => p.Values.Contains(item["Value2"].ToString())).ToList();
                            if (list.Count() > 0)
                            {
                                if (profileCount == 0)
                                {
                                    profiles = item["Value2"].ToString();
                                }
                                else
                                {
                                    profiles = profiles + "," + item["Value2"].ToString();
                                }
                                profileCount++;
                            }

                        }
                        // CUSTOM PROFILE 
                    }
                }
                if (allEmployee.Count() > 0)
                {

                    foreach (var itemEmp in allEmployee)
                    {
                        // This is a substring test on the space-stripped authorized-ID string, not
                        // a comparison of list items.
                        var authEmpIDs = resultEmpID.FirstOrDefault()["EmployeeID"].ToString().Replace(" ", "");
                        var empIDCurr = itemEmp["EmployeeID"].ToString();
                        if (authEmpIDs.Contains(empIDCurr))
                        {
                            // In pattern mode, each employee's quoted and escaped ID replaces
                            // @EmployeeID before the query runs. The first row's Password column
                            // is used. If the query returns no row, FirstOrDefault gives null and
                            // the indexer throws.
                            if (splitParam[0] != "0001" && splitParam[0] != "0002")
                            {
                                var getPasswordByPattern = getPassword.Replace("@EmployeeID", ("'" + EscapeSql(empIDCurr) + "'"));
                                var getPass = dbAccess.ExecuteToDictionary(dataParams, ref results, getPasswordByPattern, ref errorMessage);
                                var pass = getPass.FirstOrDefault()["Password"].ToString();
                                // Dictionary.Add throws on a duplicate key. The SQL batch does not
                                // select Password, Profile or ChangeBy, so these keys are new.
                                itemEmp.Add("Password", pass);
                            }
                            else
                            {
                                var getPass = dbAccess.ExecuteToDictionary(dataParams, ref results, getPassword, ref errorMessage);
                                var pass = getPass.FirstOrDefault()["Password"].ToString();
                                itemEmp.Add("Password", pass);
                            }


                            itemEmp.Add("Profile", profiles);
                            itemEmp.Add("ChangeBy", user.UserName);
                            store.Add(itemEmp);
                        }

                    }
                }

            }

            // An empty field [1] keeps rows that contain any company ID from the caller's
            // PCMEPCOMPID list. Otherwise only rows containing the given company ID are kept.
            // AsParallel without AsOrdered does not keep store's order in storeResult.
            if (store.Count() > 0)
            {
                if (splitParam[1] == "")
                {
                    var list = GetData.Instance.GetStoreAuth("PCMEPCOMPID", "", splitParam[4], splitParam[5]);
                    if (list.Count() > 0)
                    {
                        foreach (var i in list)
                        {
                            var newRows = store.AsParallel().Where(p => p.Values.Contains(i["Value1"].ToString())).ToList();
                            if (newRows.Count() > 0)
                            {
                                storeResult.AddRange(newRows);
                            }

                        }
                    }
                }
                else
                {
                    var newRows = store.AsParallel().Where(p => p.Values.Contains(splitParam[1])).ToList();
                    if (newRows.Count() > 0)
                    {
                        storeResult.AddRange(newRows);
                    }
                }
            }

            //check if employee sudah memiliki user, maka jangan dibuatkan
            if (storeResult.Count() > 0)
            {
                // SUSER rows of the same user type are fetched once, and each candidate is dropped
                // if any row shares its EmployeeID. This is a second check alongside the @tbluser
                // exclusion in the SQL.
                dbParam.Clear();
                dbParam.Add(new WhereClause() { FieldName = "UserType", Operator = WhereClauseOperator.Equal, TargetValue = splitParam[3] });
                var allUser = db.GetData("SUSER", dbParam);

                foreach (var itemUser in storeResult)
                {
                    var existingUsers = allUser.Where(p => p["EmployeeID"].ToString() == itemUser["EmployeeID"].ToString()).ToList();
                    if (existingUsers.Count() == 0)
                    {
                        storeResultFinal.Add(itemUser);
                    }
                }
                return storeResultFinal;
            }
            else
            {
                // Reached only when storeResult is empty, so the caller gets an empty list.
                return storeResult;
            }

        }
        
        /// <summary>
        /// Fields: [0] an organization object ID and [1] a date string. Returns PHROM0001 positions
        /// (class 'P') that are related in PHROM0002 to that organization (class 'O', relationship
        /// class 'P'), are flagged PositionHead '1', and have both the relation and the position
        /// ending on or after the date. Returns an empty list when nothing matches.
        /// </summary>
        public List<Dictionary<string, object>> PHROMCEKHEAD(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string errorMessage = string.Empty;
            string[] filterArray = _params.Split(',');
            List<Dictionary<string, object>> returnList = new List<Dictionary<string, object>>();

            string objId = filterArray[0];
            string startDate = filterArray[1];
            string query = string.Format(@" SELECT  *     FROM    dbo.PHROM0001  with (nolock)    WHERE   ObjectID IN ( SELECT    RelationshipObject                          FROM      dbo.PHROM0002  with (nolock)   WHERE     ObjectID = '{0}'                                    AND ObjectClass = 'O'                                    AND RelationshipClass = 'P'                                   AND EndDate >= '{1}' )            AND dbo.PHROM0001.ObjectClass = 'P'  AND PositionHead='1'  AND EndDate >= '{1}'", EscapeSql(objId), EscapeSql(startDate));
            var result = db.GetDataDictionaryByQuery(query, ref errorMessage);
            if (result.Count() > 0)
            {
                returnList = result.ToList();
            }

            return returnList;
        }

        /// <summary>
        /// _params is turned into where-clauses and tried against PHRPA0125 first. If that returns
        /// no rows, the same clauses read PHRPA0025 to get a WorkScheduleType. The work-schedule
        /// calendar PHRTMWSCAL is then queried for that type on the StartDate value. Without a
        /// PHRPA0025 row, the empty first result is returned.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> PDSTMDAYTYPE(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> condition = new List<WhereClause>();
            condition = DictionaryData.Instance.GetWhereClauseByString(_params);
            var store = db.GetData("PHRPA0125", condition);
            if (store.Count() == 0)
            {
                var ws = db.GetData("PHRPA0025", condition).FirstOrDefault();
                if (ws == null)
                    return store;
                var workScheduleType = ws["WorkScheduleType"].ToString();
                // The clauses must contain a StartDate field. Otherwise FirstOrDefault returns
                // null and reading TargetValue throws.
                var dateSpecified = condition.Where(x => x.FieldName == "StartDate").FirstOrDefault().TargetValue.ToString();
                // The calendar table is filtered only by schedule type and date, so the
                // employee-level clauses are discarded.
                condition.Clear();
                condition.Add(new WhereClause()
                {
                    FieldName = "WorkScheduleType",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = workScheduleType
                });
                condition.Add(new WhereClause() { FieldName = "DateSpecified", Operator = WhereClauseOperator.Equal, TargetValue = dateSpecified });
                store = db.GetData("PHRTMWSCAL", condition);
            }
            
            return store;
            
        }
        
         /// <summary>
         /// Fields: [0] employee ID, [1] start date and [2] end date. A type qualifies only if its
         /// own validity covers the whole range (StartDate &lt;= start and EndDate &gt;= end).
         /// </summary>
         public List<Dictionary<string, object>> PDSHRTMABSTYP(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string errorMessage = string.Empty;
            string[] filterArray = _params.Split(',');
            List<Dictionary<string, object>> returnList = new List<Dictionary<string, object>>();

            string employeeID= filterArray[0];
            string startDate = filterArray[1];
            string endDate = filterArray[2];

            // Types that do not deduct quota (QuotaDeduction 'N') are available to everyone valid
            // for the period.
            string queryData = @" SELECT  *  FROM    dbo.PHRTMABSTYP  WHERE   QuotaDeduction = 'N'         AND StartDate <= '" + EscapeSql(startDate) + @"'         AND EndDate >= '" + EscapeSql(endDate) + @"' ";
            var result = db.GetDataDictionaryByQuery(queryData, ref errorMessage);
            var result2 = result.ToList();
            // Quota-deducting types (QuotaDeduction 'Y') are included only when the employee holds
            // a PHRPA0017 quota of that AbsenceQuotaType covering the same period.
            var query2 = @"SELECT  *   FROM    dbo.PHRTMABSTYP     WHERE   QuotaDeduction = 'Y'            AND AbsenceQuotaType IN ( SELECT    AbsenceQuotaType                                      FROM      dbo.PHRPA0017                                      WHERE     EmployeeID = '"+ EscapeSql(employeeID) +@"'                                                AND StartDate <= '"+ EscapeSql(startDate) +@"'                                                AND EndDate >= '"+EscapeSql(endDate)+@"' )";
            var result3 = db.GetDataDictionaryByQuery(query2, ref errorMessage);
            // The non-deducting types come first, followed by the quota-deducting ones. The two
            // sets cannot overlap because their QuotaDeduction values differ.
            returnList = result2;
            returnList.AddRange(result3);

            return returnList;
        }
    }
}
