/*
 * Builds personnel and tax report data from comma-separated or parsed parameter strings: it lists
 * and optionally deletes an employee's personnel rows, runs the monthly and yearly tax stored
 * procedures, writes a CSV header, resolves a display value for a lookup table, checks an ID card
 * against applicants and employees, and lists subordinates. Each public method opens its own
 * IDatabase from DatabaseFactory and returns rows as dictionaries keyed by column name. Where
 * values are concatenated into SQL text, they first pass through EscapeSqlValue. Missing
 * positional parameters throw IndexOutOfRangeException at the split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Business.WorkFlow;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Doubles every single quote so the value can sit between the single quotes of a SQL
        /// literal; for example O'Neil becomes O''Neil. Null is returned unchanged, and
        /// concatenating null into a string gives an empty literal ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Expects "EmployeeID,flag". A flag of exactly "1" deletes; any other value only reports
        /// what would be deleted. Nothing is reported or deleted when the employee has rows in
        /// PHRPYTR0300; the result is then an empty list.
        /// </summary>
        public List<Dictionary<string, object>> PDSPA0020(string _params)
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> list   = new List<Dictionary<string, object>>();
            string[] arrParam = _params.Split(',');
            string EmpID = arrParam[0];
            string deleteFlag = arrParam[1];
            IDatabase db = DatabaseFactory.Create();
            // Selects the English, non-RC module tables whose name contains PA, numbered 1, 2, 3
            // by TableName then LabelName, so each returned row carries a stable sequence number.
            string sql = "select distinct row_number() OVER(ORDER BY a.TableName, a.LabelName ASC) Number, a.TableName , a.LabelName from PCMEPMDLIST as a  where language = 'EN' and moduletype <> 'RC' AND TableName LIKE '%PA%' order by tablename ASC";
            string error = string.Empty;
            IEnumerable<Dictionary<string, object>> moduleList = db.GetDataDictionaryByQuery(sql, ref error);
            List<WhereClause> wheres = new List<WhereClause>();
            // This single EmployeeID clause is reused for the PHRPYTR0300 check and for every
            // per-table read and delete in the loop.
            wheres.Add(new WhereClause()
            {
                FieldName = "EmployeeID",
                Operator = WhereClauseOperator.Equal,
                TargetValue = EmpID
            });
            IEnumerable<Dictionary<string, object>> dataEmp = db.GetData("PHRPYTR0300", wheres);
            // The per-table report and deletion run only when the employee has no PHRPYTR0300
            // rows.
            if (dataEmp.Count() == 0)
            {
                foreach (var mod in moduleList)
                {
                    Dictionary<string, object> result = new Dictionary<string, object>();
                    string tableName = mod["TableName"].ToString();
                    string labelName = mod["LabelName"].ToString();
                    string number = mod["Number"].ToString();
                    // Reads the whole table filtered by EmployeeID, so each listed table must have
                    // an EmployeeID column.
                    List<Dictionary<string, object>> data = db.GetData(tableName, wheres).ToList();
                    int count = data.Count();
                    string action = arrParam[1];
                    string record = count.ToString();
                    // Builds the count text. For example, one row gives "1 Record", three rows
                    // give "3 Records", and zero rows give " No Record Found" with a leading
                    // space, replacing the count.
                    if (data.Count() == 1)
                        record += " Record";
                    else if (data.Count() > 1)
                        record += " Records";
                    else
                        record = " No Record Found";
                    result.Add("Number", number);
                    result.Add("TableName", tableName);
                    result.Add("LabelName", labelName);
                    result.Add("Record", record);
                    // The status is set per table whether or not rows were found, so a table with
                    // no rows still reads "Will be Deleted" or "Deleted".
                    string status = "Will be Deleted";
                    if (arrParam[1] == "1")
                    {
                        // The delete runs after the count, so the reported record number is the
                        // count from before deletion.
                        db.DeleteData(tableName, wheres);
                        status = "Deleted";
                    }
                    result.Add("Status", status);
                    retVal.Add(result);
                }

                // Runs once after all module tables are processed and removes the relationship
                // rows in both directions: employee-to-person, with the employee as ObjectID, and
                // person-to-employee, with the employee as RelationshipObject.
                if (arrParam[1] == "1") //delete employee-person relationships (PHROM)
                {
                    List<WhereClause> whereRelationship = new List<WhereClause>();
                    string tableRelationship = "PHROM0002";
                    // The clause list is new here, so this Clear has no effect. The Clear before
                    // the second delete matters, because the three clauses must be replaced rather
                    // than appended to.
                    whereRelationship.Clear();
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "ObjectID",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = EmpID
                    });
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "ObjectClass",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "E"
                    });
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "RelationshipClass",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "P"
                    });
                    db.DeleteData(tableRelationship, whereRelationship);
                    whereRelationship.Clear();
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "RelationshipObject",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = EmpID
                    });
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "ObjectClass",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "P"
                    });
                    whereRelationship.Add(new WhereClause()
                    {
                        FieldName = "RelationshipClass",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "E"
                    });
                    db.DeleteData(tableRelationship, whereRelationship);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Expects "CompanyID,Period,PayrollGroup,EmployeeArea,EmployeeOffice". Period is the
        /// second value and PayrollGroup is the third, unlike the order of the variable
        /// declarations. It returns the procedure's rows, or an empty list when it returns none.
        /// </summary>
        public List<Dictionary<string, object>> PDSPYCSVSPT(string _params)
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();
            Dictionary<string, object> result       = new Dictionary<string, object>();
            string[] arrParam                       = _params.Split(',');
            string companyID                        = arrParam[0];
            string payrollGroup                     = arrParam[2];
            string period                           = arrParam[1];
            string employeeArea                     = arrParam[3];
            string employeeOffice                   = arrParam[4];
            IDatabase db                            = DatabaseFactory.Create();
            string error                            = string.Empty;
            // Builds an EXEC call with each argument quoted as a string literal, so the procedure
            // receives every parameter as text.
            string sql                              = "EXEC dbo.RptSPTbulan @CompanyID = '" + EscapeSqlValue(companyID) + "', @Period = '" + EscapeSqlValue(period)
                                                      + "', @PayrollGroup = '" + EscapeSqlValue(payrollGroup) + "', @EmployeeArea = '" + EscapeSqlValue(employeeArea)
                                                      + "', @EmployeeOffice = '" + EscapeSqlValue(employeeOffice) + "'";
            IEnumerable<Dictionary<string, object>> dtSPT = db.GetDataDictionaryByQuery(sql, ref error);
            if (dtSPT.Count() > 0)
            {
                retVal = dtSPT.ToList();
            }
            return retVal;
        }

        /// <summary>
        /// Returns the UTF-8 bytes of a single semicolon-separated header line. Only the dictionary
        /// keys are written, followed by Kode Negara and a newline. No data rows come from _params.
        /// Any exception makes the method return null instead of an empty array.
        /// </summary>
        public static byte[] GetCSVFileSPTBulanan(string _params)
        {
            var buffer = new byte[0];
            try
            {
                var stream = new System.IO.MemoryStream();
                System.IO.TextWriter tw = new System.IO.StreamWriter(stream);

                var headers = new Dictionary<string, string>();
                headers.Add("Masa Pajak", "bulan");
                headers.Add("Tahun Pajak", "tahun");
                headers.Add("Pembetulan", "pembetulan");
                headers.Add("NPWP", "npwp_no");
                headers.Add("Nama", "emp_name");
                headers.Add("Kode Pajak", "kode_pajak");
                headers.Add("Jumlah Bruto", "TGI");
                headers.Add("Jumlah PPh", "MT");

                var sb = new StringBuilder();
                // The keys are emitted in the dictionary's enumeration order, each followed by a
                // semicolon. The final column is appended without a trailing separator and ends
                // the line with Environment.NewLine.
                foreach (var key in headers.Keys)
                {
                    sb.AppendFormat("{0};", key);
                }
                sb.AppendFormat("Kode Negara{0}", Environment.NewLine);

                tw.Write(sb.ToString());

                // Closing the writer flushes its buffered text into the MemoryStream. Without it,
                // ToArray could return fewer bytes or none. ToArray still works on the closed
                // stream.
                tw.Close();

                buffer = stream.ToArray();
            }
            catch (Exception)
            {
                buffer = null;
            }

            return buffer;
        }

        /// <summary>
        /// Expects seven comma-separated values: CompanyID, Year, TaxOffice, EmployeeStatus,
        /// PayrollGroup, EmployeeIDFrom and EmployeeIDTo, passed in that order to the yearly
        /// procedure. It returns the procedure's rows, or an empty list.
        /// </summary>
        public List<Dictionary<string, object>> PDSPYCSVSPTYEAR(string _params)
        {
            List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();
            Dictionary<string, object> result = new Dictionary<string, object>();
            string[] arrParam = _params.Split(',');
            string companyID = arrParam[0];
            string year = arrParam[1];
            string taxOffice = arrParam[2];
            string empStatus = arrParam[3];
            string payrollGroup = arrParam[4];
            string empFrom = arrParam[5];
            string empTo = arrParam[6];

            IDatabase db = DatabaseFactory.Create();
            string error = string.Empty;
            // All seven arguments are passed as quoted string literals. The comma before
            // @EmployeeIDFrom needs no space in T-SQL.
            string sql = "EXEC dbo.RptSPTahun @CompanyID = '" + EscapeSqlValue(companyID) + "', @Year = '" + EscapeSqlValue(year)
                        + "', @TaxOffice = '" + EscapeSqlValue(taxOffice) + "', @EmployeeStatus = '" + EscapeSqlValue(empStatus) + "', @PayrollGroup = '" + EscapeSqlValue(payrollGroup) + "',"
                        + "@EmployeeIDFrom = '" + EscapeSqlValue(empFrom) + "',@EmployeeIDTo = '" + EscapeSqlValue(empTo) + "'";
            IEnumerable<Dictionary<string, object>> dt = db.GetDataDictionaryByQuery(sql, ref error);
            if (dt.Count() > 0)
            {
                retVal = dt.ToList();
            }
            return retVal;
        }

        /// <summary>
        /// Expects "table,value,resultKey". It finds the stored table behind the given table name,
        /// looks up that table's key field and display field, and returns one dictionary mapping
        /// resultKey to the display text of the row whose key equals value. For example,
        /// "T,42,Dept" yields [{Dept: display of row 42}]. It returns an empty list when no row
        /// matches or no display field is defined.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> PDSCMTABLE(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> wheres = new List<WhereClause>();
            string error = string.Empty;
            string[] arrParam = _params.Split(',');
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            Dictionary<string, object> resultData = new Dictionary<string, object>();
            string table = arrParam[0];
            string val = arrParam[1];
            string source = arrParam[2];
            string doKey = "";
            string tablename = table;
            // Maps the requested table to its storage table through SDATATABLE.StoreTable and
            // SDATASOURCE.DataSourceName. When no mapping row exists, the name passed in is used
            // as is.
            StringBuilder sqlSource = new StringBuilder(" SELECT " +
                                                    "  ss.TableName," +
                                                    "  st.TableType " +
                                                    "FROM" +
                                                    "  dbo.SDATATABLE AS st" +
                                                    "  INNER JOIN dbo.SDATASOURCE AS ss" +
                                                    "    ON st.StoreTable = ss.DataSourceName" +
                                                    " WHERE st.TableName='" + EscapeSqlValue(table) + "'");
            IEnumerable<Dictionary<string, object>> dtSource = db.GetDataDictionaryByQuery(sqlSource.ToString(), ref error);
            if (dtSource.Count() > 0)
            {
                tablename = dtSource.FirstOrDefault()["TableName"].ToString();
            }
            // An empty table name skips every lookup and returns the empty list.
            if (tablename != "")
            {
                //search for valuefield dan displayvalue
                wheres.Add(new WhereClause()
                {
                    FieldName = "TableName",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = tablename
                });
                IEnumerable<Dictionary<string, object>> data = db.GetData("SDATATABLEFIELD", wheres);

                //determine valuefield
                IEnumerable<Dictionary<string, object>> vfield = data.Where(a => a["ValueField"].ToString() == "1");
                if (vfield.Count() > 0)
                {
                    doKey = vfield.FirstOrDefault()["FieldName"].ToString();
                }
                //determine displayvalue
                string doValue = "";
                // The first field flagged DisplayValue = 1 supplies the returned text. Without
                // one, the result stays empty, even when a row matches.
                IEnumerable<Dictionary<string, object>> dv = data.Where(a => a["DisplayValue"].ToString() == "1");
                if (dv.Count() > 0)
                {
                    doValue = dv.FirstOrDefault()["FieldName"].ToString();
                }

                wheres.Clear();
                wheres.Add(new WhereClause()
                {
                    FieldName = doKey,
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = val
                });
                IEnumerable<Dictionary<string, object>> dfValue = db.GetData(tablename, wheres);
                if (dfValue.Count() > 0 && doValue != "")
                {
                    // Only the first matching row is used, and its display value is stored as a
                    // string under the caller's resultKey.
                    resultData.Add(source, dfValue.FirstOrDefault()[doValue].ToString());
                    result.Add(resultData);
                }
            }
            return result;
        }

        /// <summary>
        /// Parses _params into where clauses and requires WizardFunction, BirthDate and IDCard
        /// entries. A missing entry makes FirstOrDefault return null and the TargetValue access
        /// throw. Matching rows must be active on today's date.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> PDSPAEMPIDCARD(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string error = "";

            // Today's date is formatted by DateConverter. It is compared as a string against
            // StartDate and EndDate, so the stored columns must use the same format.
            string date = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            List<WhereClause> wheres = new List<WhereClause>();
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            wheres = DictionaryData.Instance.GetWhereClauseByString(_params);
            string wizardFunction = wheres.Where(x => x.FieldName == "WizardFunction").FirstOrDefault().TargetValue.ToString();
            string birthDate = wheres.Where(x => x.FieldName == "BirthDate").FirstOrDefault().TargetValue.ToString();
            string idCard = wheres.Where(x => x.FieldName == "IDCard").FirstOrDefault().TargetValue.ToString();

            // These IDCard and BirthDate clauses are built, but the queries below embed both
            // values directly in their SQL text.
            wheres.Clear();
            wheres.Add(new WhereClause()
            {
                FieldName = "IDCard",
                Operator = WhereClauseOperator.Equal,
                TargetValue = idCard
            });
            wheres.Add(new WhereClause()
            {
                FieldName = "BirthDate",
                Operator = WhereClauseOperator.Equal,
                TargetValue = birthDate
            });
            ////APPI for Applicant
            if (wizardFunction == "APPI")
            {
                // Finds applicant records active today for any applicant whose BirthDate and
                // IDCard both match. The company and status descriptions come through left joins,
                // so they may be null.
                string sql = "SELECT 'Applicant' as Type, c.CompanyDescription AS Company, b.ApplicantStatusDescription AS Status "
                            + " FROM   dbo.PHRRC0002 AS a "
                            + "  LEFT JOIN dbo.PHRRCAPPSTAT AS b ON b.ApplicantStatus = a.ApplicantStatus"
                            + " LEFT JOIN dbo.PCMEPCOMPID AS c ON c.CompanyID = a.CompanyID"
                            + " WHERE EmployeeID IN (SELECT  EmployeeID FROM dbo.PHRRC0001 "
                            + " WHERE BirthDate = '" + EscapeSqlValue(birthDate) + "'  AND IDCard = '" + EscapeSqlValue(idCard) + "')"
                            + " AND a.StartDate <= '" + date + "' AND a.EndDate >= '" + date + "'";
                IEnumerable<Dictionary<string, object>> dataApplicant = db.GetDataDictionaryByQuery(sql, ref error);
                result = dataApplicant.ToList();

                // Runs the same match against employees, returning the company, employee status
                // and movement reason of the assignment active today.
                sql = "SELECT 'Employee' as Type, d.CompanyDescription AS Company, b.EmployeeStatusDescription as Status, c.MovementReasonDesc as Reason "
                                + " FROM    dbo.PHRPA0002 AS a"
                                + " LEFT JOIN dbo.PCMEPEMPSTAT AS b ON b.EmployeeStatus = a.EmployeeStatus"
                                + " LEFT JOIN dbo.PCMEPMOVR AS c ON c.MovementReason = a.MovementReason"
                                + " LEFT JOIN dbo.PCMEPCOMPID AS d ON d.CompanyID = a.CompanyID"
                                + " WHERE   EmployeeID IN ("
                                + " SELECT  EmployeeID"
                                + " FROM dbo.PHRPA0001"
                                + " WHERE   BirthDate = '" + EscapeSqlValue(birthDate) + "' AND IDCard = '" + EscapeSqlValue(idCard) + "')"
                                + " AND a.StartDate <= '" + date + "'"
                                + " AND a.EndDate >= '" + date + "'";
                IEnumerable<Dictionary<string, object>> dataEmployee = db.GetDataDictionaryByQuery(sql, ref error);

                // Applicant rows win whenever there are any. For example, one applicant row and
                // two employee rows give only the applicant row, while no applicant rows give the
                // employee rows.
                result = dataApplicant.ToList();
                result.AddRange(dataEmployee);

                if (dataApplicant.Count() > 0)
                    result = dataApplicant.ToList();

            }

            // For APPT and EMPI, only the employee query runs. Its rows are returned if any;
            // otherwise the result is an empty list. Any other WizardFunction also returns an
            // empty list.
            if (wizardFunction == "APPT" || wizardFunction == "EMPI")
            {
                string sql = "SELECT 'Employee' as Type, d.CompanyDescription AS Company, b.EmployeeStatusDescription as Status, c.MovementReasonDesc as Reason "
                                    + " FROM    dbo.PHRPA0002 AS a"
                                    + " LEFT JOIN dbo.PCMEPEMPSTAT AS b ON b.EmployeeStatus = a.EmployeeStatus"
                                    + " LEFT JOIN dbo.PCMEPMOVR AS c ON c.MovementReason = a.MovementReason"
                                    + " LEFT JOIN dbo.PCMEPCOMPID AS d ON d.CompanyID = a.CompanyID"
                                    + " WHERE   EmployeeID IN ("
                                    + " SELECT  EmployeeID"
                                    + " FROM dbo.PHRPA0001"
                                    + " WHERE   BirthDate = '" + EscapeSqlValue(birthDate) + "' AND IDCard = '" + EscapeSqlValue(idCard) + "')"
                                    + " AND a.StartDate <= '" + date + "'"
                                    + " AND a.EndDate >= '" + date + "'";
                IEnumerable<Dictionary<string, object>> dataEmployee = db.GetDataDictionaryByQuery(sql, ref error);

                if (dataEmployee.Count() > 0)
                    result = dataEmployee.ToList();
            }

            return result;

        }

        /// <summary>
        /// Requires an EmpID clause in the parsed _params. LOOKEmployeeID and LOOKFullName are
        /// optional and default to "", which disables that filter. It returns the distinct employee
        /// ID and full name pairs reporting to EmpID within two supervisory levels.
        /// </summary>
        public List<Dictionary<string, object>> PDSAUTHEMPMOV(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string error = string.Empty;
            List<WhereClause> wheres = new List<WhereClause>();
            wheres= DictionaryData.Instance.GetWhereClauseByString(_params);

            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            // Throws if no EmpID clause was parsed, because FirstOrDefault returns null and
            // TargetValue is then read.
            string empID = wheres.Where(x => x.FieldName == "EmpID").ToList()
                .FirstOrDefault().TargetValue.ToString();
            string lookEmpID = "";
            string lookFullName = "";
            List<WhereClause> lstLookEmp = wheres.Where(x => x.FieldName == "LOOKEmployeeID").ToList();
            if (lstLookEmp.Count() > 0)
            {
                lookEmpID = lstLookEmp.FirstOrDefault().TargetValue.ToString();
            }
            List<WhereClause> lstLookFN = wheres.Where(x => x.FieldName == "LOOKFullName").ToList();
            if (lstLookFN.Count > 0)
            {
                lookFullName = lstLookFN.FirstOrDefault().TargetValue.ToString();
            }

            string querySql = null;
            wheres.Clear();
            wheres.Add(new WhereClause()
            {
                FieldName = "LOOKEmployeeID",
                Operator = WhereClauseOperator.Equal,
                TargetValue = lookEmpID
            });
            wheres.Add(new WhereClause()
            {
                FieldName = "LOOKFUllName",
                Operator = WhereClauseOperator.Equal,
                TargetValue = lookFullName
            });

            // EmpID was cleared from wheres above, so this filter keeps both LOOK clauses.
            List<WhereClause> tempWheres = wheres.Where(x => x.FieldName != "EmpID").ToList();

            //get current date
            string date = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // The IDs are declared as VARCHAR(8), so T-SQL cuts any value longer than eight
            // characters to its first eight before comparing.
            string sql = "DECLARE @empid VARCHAR(8) ='" + EscapeSqlValue(empID) + "' " +
                         " DECLARE @LOOKEmployeeID VARCHAR(8) ='" + EscapeSqlValue(lookEmpID) + "'" +
                         " DECLARE @LOOKFullName VARCHAR(MAX) ='" + EscapeSqlValue(lookFullName) + "'" +
                         " DECLARE @temp TABLE " +
                         "    (  " +
                         "      empid VARCHAR(8) , " +
                         "      fullname VARCHAR(300) " +
                         "    ) " +
                         "INSERT @temp" +
                         "        SELECT  EmployeeID ," +
                         "                FullName " +
                         "        FROM    dbo.PCMEPOMRECAP REC WITH ( NOLOCK )" +
                         "        WHERE   ( REC.DirectSupervisor1 = @empid" +
                         "                  OR REC.DirectSupervisor2 = @empid" +
                         "                  OR REC.DirectSupervisor3 = @empid" +
                         "                )" +
                         "INSERT @temp" +
                         "        SELECT  CAP.EmployeeID ," +
                         "                CAP.FullName" +
                         "        FROM    PCMEPOMRECAP CAP WITH ( NOLOCK )" +
                         "        WHERE   ( CAP.DirectSupervisor1 IN ( SELECT empid" +
                         "                                             FROM   @temp )" +
                         "                  OR CAP.DirectSupervisor2 IN ( SELECT  empid" +
                         "                                                FROM    @temp )" +
                         "                  OR CAP.DirectSupervisor3 IN ( SELECT  empid" +
                         "                                                FROM    @temp )" +
                         "                )" +
                         " SELECT * " +
                         " FROM   ( SELECT DISTINCT  TMP.empid AS LOOKEmployeeID , " +
                         " TMP.FullName AS LOOKFullName" +
                         "          FROM     @temp as TMP" +
                         "        ) AS tbl" +
                         " WHERE ( tbl.LOOKEmployeeID = @LOOKEmployeeID OR @LOOKEmployeeID = '') AND ( tbl.LOOKFullName = @LOOKFullName OR @LOOKFullName = '')";
            DbParameter[] listParams = new DbParameter[] { };
            DbParameter[] dbParam = new DbParameter[] { };
            string queryResult = db.ConstructSQLQueryWhereClause(tempWheres, ref listParams);
            // wheres holds the two LOOK clauses added above, so querySql is set to the assembled
            // script here.
            if (wheres.Count > 0)
                querySql = sql;

            IEnumerable<Dictionary<string, object>> dataResult = db.GetDataDictionaryByQuery(querySql, ref error);
            if (dataResult.Count() > 0)
                list = dataResult.ToList();
            return list;	
        }
    }
}
