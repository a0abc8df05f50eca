/*
 * Builds and runs SQL queries over employee, claim and calculation tables, plus one delete, and
 * returns each result as a list of column-name-to-value dictionaries. Every method takes one
 * parameter string from the caller. Three methods split it on commas, double each single quote,
 * and splice the pieces into the query text by position; one takes the text after a ']' and one
 * passes the whole string as a key value. All queries but the staff lookup run through a database
 * object from DatabaseFactory, while the staff lookup opens its own connection from the
 * "SolreraDataAccess" configuration section. Each method builds its own database objects, so the
 * methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;
using System.Configuration;
using SoldeVex.PriveBex.Service.Data.Contract;


namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        //<summary>
        //SP BNM MEDICAL CLAIM STATUS REPORT (Earlier)
        //</summary>
        public List<Dictionary<string, object>> PDSBNMEDCLAIMSTATUSRESULTOLD(string _params)
        {
            // Starts as an empty list so that the caller gets an empty list, not null, when the
            // query returns no rows.
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection section = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            // create custom db object from other database
            DbAccess mycustomdb = new DbAccess(section.DatabaseType, section.Server, section.Database, section.User, section.Password);

            DbParameter[] param = new DbParameter[] { };
            DbParameter[] outputParam = new DbParameter[] { };

            StringBuilder sql = new StringBuilder();

            string msg = "";
            string sqlquery = "";
            // Positions in the parameter string are fixed: s[0] and s[1] are the start-date
            // bounds, s[2] is the claim status, s[3] the company, s[4] the area, s[5] and s[6] the
            // employee ID bounds, s[7] the office, s[8] the status, s[9] the subtype and s[10] the
            // type. At least eleven comma-separated values are needed, or indexing throws
            // IndexOutOfRangeException. A comma inside a value shifts every later slot. Quote
            // doubling turns A'B into A''B, which keeps the value inside its quoted literal.
            string[] s = _params.Split(',').Select(p => p.Replace("'", "''")).ToArray();

            // The first statement of the batch fills the @temMD2 table variable with distinct
            // employee attribute rows from PHRPA0002 for employees who have PHRPA0042 rows. The
            // s[0] and s[1] date bounds are spliced in whether or not they are empty, unlike the
            // optional filters below.
            sqlquery = (" DECLARE @temMD2 TABLE " +
                                 "               (   " +
                                 "                          EmployeeID VARCHAR(8) , " +
                                 "                      EmployeeStatus VARCHAR(8) , " +
                                 "                  EmployeeArea VARCHAR(8) , " +
                                 "                    EmployeeOffice VARCHAR(8) , " +
                                 "                  EmployeeSubType VARCHAR(8) , " +
                                 "                 EmployeeType VARCHAR(8) , " +
                                 "                   CompanyID VARCHAR(8) " +
                                 "                       ) " +
                                 "                                          " +
                                 "  INSERT  INTO @temMD2 " +
                                 "                                 SELECT DISTINCT " +
                                 "                                      md2.EmployeeID , " +
                                 "                             md2.EmployeeStatus , " +
                                 "                          md2.EmployeeArea , " +
                                 "                            md2.EmployeeOffice , " +
                                 "                             md2.EmployeeSubType , " +
                                 "                            md2.EmployeeType , " +
                                 "                               md2.CompanyID " +
                                 "                            FROM    dbo.PHRPA0042 AS md42 WITH ( NOLOCK ) " +
                                 "                            INNER JOIN dbo.PHRPA0002 AS md2 ON md42.EmployeeID = md2.EmployeeID " +
                                 "                          LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md42.EmployeeID = md3.EmployeeID" +
                                 "                   WHERE   md2.StartDate >= '" + s[0] + "'" +
                                 "                         AND md2.StartDate <= '" + s[1] + "'" );
            // Each optional filter is appended only when its slot is non-empty. Because the text
            // still extends the WHERE of the INSERT ... SELECT, these filters narrow which
            // employees enter @temMD2, not which claim rows are returned later.
            if (s[8] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeStatus = '" + s[8] + "' )");
            }
            // Together with the s[1] block below, this keeps only PHRPA0042 rows that start on or
            // before s[0] and end on or after s[1]. Because the md3 conditions sit in WHERE rather
            // than in the LEFT JOIN, an employee with no PHRPA0003 row is excluded whenever either
            // bound is given.
            if (s[0] != "")
            {
                sqlquery = sqlquery + (
                    " AND md3.StartDate >= '" + s[0] + "'" +
                     "     AND md42.StartDate <= '" + s[0] + "'" +
                    "    ");
            }
            if (s[1] != "")
            {
                sqlquery = sqlquery + (
                    " AND md3.StartDate <= '" + s[1] + "'" +
                " AND md42.EndDate >= '" + s[1] + "'");
            }

            if (s[2] != "")
            {
                sqlquery = sqlquery + (
                   " AND ( md42.ClaimStatus = '" + s[2] + "' )");
            }
            if (s[5] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md42.EmployeeID >= '" + s[5] + "' )");
            }
            if (s[6] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md42.EmployeeID <= '" + s[6] + "' )");
            }
            if (s[4] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeArea = '" + s[4] + "' )");
            }
            if (s[7] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeOffice = '" + s[7] + "' )");
            }
            if (s[10] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeType = '" + s[10] + "' )");
            }
            if (s[9] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeSubType = '" + s[9] + "' )");
            }
            if (s[8] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.EmployeeStatus = '" + s[8] + "' )");
            }
            if (s[3] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( md2.CompanyID = '" + s[3] + "' )");
            }

            // The second statement returns claim rows from PHRPA0042 for each employee collected
            // in @temMD2. Four scalar subqueries add description columns from lookup tables, and
            // SQL Server raises an error at run time if any of them matches more than one row. The
            // WHERE on m42.StartDate drops the null rows the LEFT JOIN would give an employee with
            // no claim in range.
            sqlquery = sqlquery +
                                " " +
                              "            SELECT  m42.EmployeeID , " +
                             "                             m42.StartDate , " +
                             "                          m42.EndDate , " +
                             "                            m42.HeaderSequence , " +
                             "                       m42.Sequence , " +
                             "                             m42.ClaimType , " +
                             "                            m42.TreatmentType , " +
                             "                        m42.MedicalFamily , " +
                             "                            m42.PatientName , " +
                             "                          m42.PaymentPlanDate , " +
                             "                        m42.ClaimStatus , " +
                             "                          m42.MedicalName , " +
                             "                            m42.MedicalAddress , " +
                             "                       m42.Country , " +
                             "                              m42.MedicalPhone , " +
                             "                          m42.BatchNumber , " +
                             "                          m42.RoomRate , " +
                             "                          m42.DoctorName , " +
                             "                            m42.FirstDiagnose , " +
                             "                        m42.SecondDiagnose , " +
                             "                           m42.MedicalAction , " +
                             "                         m42.InvoiceNumber , " +
                             "                            m42.InvoiceDate , " +
                             "                          m42.Currency , " +
                             "                             m42.TotalAmount , " +
                             "                          m42.MonthlyPeriod , " +
                             "                       m42.StartDateDeduction , " +
                             "                           m42.Notes , " +
                             "                            m42.CoverageByCompany , " +
                             "                       m42.CoverageByEmployee , " +
                             "                       ( SELECT    MedicalClaimStatusDesc " +
                             "                              FROM      dbo.PHRBNMEDCLAIMSTAT AS cs " +
                             "                          WHERE     cs.MedicalClaimStatus = m42.ClaimStatus " +
                             "                     ) AS MedicalClaimStatusDesc , " +
                             "                          ( SELECT    ClaimTypeDescription " +
                             "                                         FROM      dbo.PHRBNMEDCLAIMTYP AS p " +
                             "                                    WHERE     p.ClaimType = m42.ClaimType " +
                             "                                ) AS ClaimTypeDescription , " +
                             "                             ( SELECT    TreatmentTypeDesc " +
                             "                                            FROM      dbo.PHRBNMEDTREATTYP AS p " +
                             "                                    WHERE     p.TreatmentType = m42.TreatmentType " +
                             "                        ) AS TreatmentTypeDesc , " +
                             "                               ( SELECT    MedicalFamilyDescription " +
                             "                                     FROM      dbo.PHRBNMEDFAMCAT AS p " +
                             "                                      WHERE     MedicalFamily = m42.MedicalFamily " +
                             "                         ) AS MedicalFamilyDescription " +
                             "                  FROM    @temMD2 AS temmd2 " +
                             "                                      LEFT JOIN dbo.PHRPA0042 AS m42 WITH ( NOLOCK ) ON m42.EmployeeID = temmd2.EmployeeID" +
                             "            WHERE   m42.StartDate >= '" + s[0] + "'" +
                             "                       AND m42.StartDate <= '" + s[1] + "'  ";

            // The claim-status and employee-range filters are applied again to this outer query,
            // because the earlier copies only choose employees and would otherwise let every claim
            // of a chosen employee through.
            if (s[2] != "")
            {
                sqlquery = sqlquery + (
                    " AND ( m42.ClaimStatus = '" + s[2] + "' )");
            }
            if (s[5] != "")
            {
                sqlquery = sqlquery + (
                   " AND ( m42.EmployeeID >= '" + s[5] + "' )");
            }
            if (s[6] != "")
            {
                sqlquery = sqlquery + (
                   " AND ( m42.EmployeeID <= '" + s[6] + "' )");
            }
            // The unqualified names here sort by the selected m42 columns, so rows come back
            // grouped per employee in start-date and header-sequence order.
            sqlquery = sqlquery + ("           ORDER BY EmployeeID ASC , " +
                                 "                                StartDate ASC , " +
                                 "                                  HeaderSequence ASC");

            // Both statements go in one batch, and the INSERT produces no result set, so the rows
            // returned are those of the final SELECT.
            IEnumerable<Dictionary<string, object>> gd = db.GetDataDictionaryByQuery(
                        sqlquery,
                        ref msg
                        );

            // The rows are copied into the result only when there is at least one; otherwise the
            // empty list created at the start is returned.
            if (gd.Count() > 0)
            {
                result = gd.ToList();
            }

            return result;
        }

        /// <summary>
        /// Deletes every PHRPA0015 row whose EmployeeID equals the whole parameter string. The
        /// value goes in as a WhereClause rather than being spliced into SQL text, so it is neither
        /// split nor quote-doubled. The method always returns an empty list and reports nothing
        /// about how many rows were deleted or whether the delete failed.
        /// </summary>
        public List<Dictionary<string, object>> PDSPAWIZDEL(string _params)
        {
            IDatabase dbAccess = DatabaseFactory.Create();
            string msg = string.Empty;

            List<WhereClause> lstWhereClause = new List<WhereClause>();
            lstWhereClause.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = _params });

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            dbAccess.DeleteData("PHRPA0015", lstWhereClause);

            return result;
        }

        /// <summary>
        /// Reads PHRCMTRFIXEDCAL rows for one scenario. The parameter layout is s[0] scenario, s[1]
        /// and s[2] employee ID bounds, and s[3] payroll date, so at least four comma-separated
        /// values are needed.
        /// </summary>
        public List<Dictionary<string, object>> PDSCMTRFIXEDCAL(string _params)
        {
            IDatabase dbAccess = DatabaseFactory.Create();
            string msg = string.Empty;
            string[] s = _params.Split(',').Select(p => p.Replace("'", "''")).ToArray();

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            String EmployeeID1 = s[1];
            String EmployeeID2 = s[2];
            String SrcDate = s[3];
            String sqlwhereclause = "";

            // When both IDs are given, they form an inclusive range. When only one is given, it is
            // used as both bounds, which matches that single employee. When neither is given, no
            // ID filter is added. For example, "S1,,E9," yields "AND EmployeeID BETWEEN 'E9' AND
            // 'E9'".
            if (!string.IsNullOrWhiteSpace(EmployeeID1))
            {
                if (!string.IsNullOrWhiteSpace(EmployeeID2))
                {
                    sqlwhereclause = " AND EmployeeID BETWEEN '" + EmployeeID1 + "' AND '" + EmployeeID2 + "'";
                }
                else
                {
                    sqlwhereclause = "  AND EmployeeID BETWEEN '" + EmployeeID1 + @"' AND '" + EmployeeID1 + "'";
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(EmployeeID2))
                {
                    sqlwhereclause = "  AND EmployeeID BETWEEN '" + EmployeeID2 + @"' AND '" + EmployeeID2 + "'";
                }
            }

            // IsNullOrWhiteSpace treats a value made only of spaces as absent, whereas the claim
            // report above tests only for an exact empty string.
            if (!string.IsNullOrWhiteSpace(SrcDate))
                sqlwhereclause += " AND PayrollDate = '" + SrcDate + @"'";

            // The scenario condition is always present, and the optional filters are appended
            // after it. SELECT * means the dictionary keys follow whatever columns the table has.
            string sqlquery = " SELECT  *" +
                 "    FROM    PHRCMTRFIXEDCAL" +
                 "    WHERE   scenario = '" + s[0] + "'" + sqlwhereclause + "";

            IEnumerable<Dictionary<string, object>> gd = dbAccess.GetDataDictionaryByQuery(sqlquery, ref msg);

            if (gd.Count() > 0)
            {
                result = gd.ToList();
            }

            return result;
        }

        /// <summary>
        /// Has the same shape as PDSCMTRFIXEDCAL but reads PHRCMTRVARIABLECAL. Here s[3] is taken
        /// as an execution date and matched against the PayrollDate column.
        /// </summary>
        public List<Dictionary<string, object>> PDSCMTRVARIABLECAL(string _params)
        {
            IDatabase dbAccess = DatabaseFactory.Create();
            string msg = string.Empty;

            string[] s = _params.Split(',').Select(p => p.Replace("'", "''")).ToArray();

            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            String EmployeeID1 = s[1];
            String EmployeeID2 = s[2];
            String ExecutionDate = s[3];
            String sqlwhereclause = "";

            if (!string.IsNullOrWhiteSpace(EmployeeID1))
            {
                if (!string.IsNullOrWhiteSpace(EmployeeID2))
                {
                    // s[2] here is the same value as EmployeeID2, so this branch builds the same
                    // inclusive range as in the fixed-calculation method.
                    sqlwhereclause = " AND EmployeeID BETWEEN '" + EmployeeID1 + @"' AND '" + s[2] + "'";
                }
                else
                {
                    sqlwhereclause = "  AND EmployeeID BETWEEN '" + EmployeeID1 + @"' AND '" + EmployeeID1 + "'";
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(EmployeeID2))
                {
                    sqlwhereclause = "  AND EmployeeID BETWEEN '" + EmployeeID2 + @"' AND '" + EmployeeID2 + "'";
                }
            }

            // Appended only when the execution date is non-blank. With all optional slots blank,
            // the query returns every row of the scenario.
            if (!string.IsNullOrWhiteSpace(ExecutionDate))
                sqlwhereclause += " AND PayrollDate = '" + ExecutionDate + "'";

            string sqlquery = " SELECT  *" +
                 "    FROM    PHRCMTRVARIABLECAL" +
                 "    WHERE   scenario = '" + s[0] + "'" + sqlwhereclause + "";

            IEnumerable<Dictionary<string, object>> gd = dbAccess.GetDataDictionaryByQuery(sqlquery, ref msg);

            if (gd.Count() > 0)
            {
                result = gd.ToList();
            }

            return result;
        }

        /// <summary>
        /// Returns the current position, organization and organization level for staff up to three
        /// levels below the given employee in the PCMEPOMRECAP supervisor links.
        /// </summary>
        public List<Dictionary<string, object>> PDSPALOOKUPSTAFF(string _params)
        {

            List<Dictionary<string, object>> mylist = new List<Dictionary<string, object>>();
            IDatabase db = DatabaseFactory.Create();
            // The "as" cast yields null if the section is missing or of another type, and the next
            // line would then throw NullReferenceException.
            DataConfigSection section = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            // create custom db object from other database
            DbAccess mycustomdb = new DbAccess(section.DatabaseType, section.Server, section.Database, section.User, section.Password);
            string msg = "";
            StringBuilder sqlBuilder = new StringBuilder();

            // Takes the text between the first and second ']' of the parameter string. For
            // example, "X]E1]" and "X]E1" both give "E1". A string with no ']' throws
            // IndexOutOfRangeException.
            string EmployeeID = _params.Split(']')[1].Replace("'", "''");

            // @TblA holds direct reports of the employee, meaning rows naming them as any of the
            // three supervisors, and excludes the employee themself. @TblB and @TblC each step one
            // level further, but only below rows flagged isHead = '1'. Because that flag sits in
            // the LEFT JOIN condition, non-heads are kept with null lower-level columns. @TblD
            // stacks the three levels with UNION ALL, so it can hold NULLs and repeated IDs.
            string staffSql = "DECLARE @EmployeeID VARCHAR(8) = '" + EmployeeID + "' "
                           + "DECLARE @now VARCHAR(8) = dbo.fn_formatdatetime(GETDATE(), 'yyyymmdd') "
                            + "DECLARE @TblA TABLE "
                           + "( "
                           + "EmployeeID VARCHAR(8) , "
                           + "FullName VARCHAR(100) , "
                           + "isHead VARCHAR(1) "
                            + ") "
                           + "INSERT  INTO @TblA "
                           + "SELECT  EmployeeID , "
                           + "FullName , "
                           + "isHead "
                           + "FROM    dbo.PCMEPOMRECAP WITH ( NOLOCK ) "
                           + "WHERE   ( DirectSupervisor1 = @EmployeeID OR DirectSupervisor2 = @EmployeeID OR DirectSupervisor3 = @EmployeeID ) "
                           + "AND EmployeeID <> @EmployeeID "
                           + "DECLARE @TblB TABLE "
                           + "( "
                           + "AEmployeeID VARCHAR(8) , "
                           + "AFullName VARCHAR(100) , "
                           + "AisHead VARCHAR(1) , "
                           + "BEmployeeID VARCHAR(8) , "
                           + "BFullName VARCHAR(100) , "
                           + "BisHead VARCHAR(1) "
                           + ") "
                           + "INSERT  INTO @TblB "
                           + "SELECT  a.EmployeeID , "
                           + "a.FullName , "
                           + "a.isHead , "
                           + "omrecap.EmployeeID , "
                          + "omrecap.FullName , "
                           + "omrecap.isHead "
                           + "FROM    @TblA AS a LEFT JOIN dbo.PCMEPOMRECAP AS omrecap WITH ( NOLOCK ) ON (a.EmployeeID = omrecap.DirectSupervisor1 "
                           + "OR a.EmployeeID = omrecap.DirectSupervisor2 "
                           + "OR a.EmployeeID = omrecap.DirectSupervisor3) "
                           + "AND a.isHead = '1' "
                           + "DECLARE @TblC TABLE "
                           + "( "
                           + "AEmployeeID VARCHAR(8) , "
                           + "BEmployeeID VARCHAR(8) , "
                           + "CEmployeeID VARCHAR(8) "
                           + ") "
                           + "INSERT  INTO @TblC "
                           + "SELECT  b.AEmployeeID , "
                           + "b.BEmployeeID , "
                           + "omrecap.EmployeeID "
                           + "FROM    @TblB AS b LEFT JOIN dbo.PCMEPOMRECAP AS omrecap WITH ( NOLOCK ) ON (b.BEmployeeID = omrecap.DirectSupervisor1 "
                           + "OR b.BEmployeeID = omrecap.DirectSupervisor2 "
                           + "OR b.BEmployeeID = omrecap.DirectSupervisor3) "
                           + "AND b.BisHead = '1' "
                           + "DECLARE @TblD TABLE "
                           + "( "
                           + "EmployeeID VARCHAR(8) "
                           + ") "
                           + "INSERT  INTO @TblD "
                           + "SELECT DISTINCT AEmployeeID AS EmployeeID "
                           + "FROM    @TblC "
                           + "UNION ALL "
                           + "SELECT DISTINCT BEmployeeID AS EmployeeID "
                           + "FROM    @TblC "
                           + "UNION ALL "
                           + "SELECT DISTINCT CEmployeeID AS EmployeeID "
                           + "FROM    @TblC ";

            // Duplicates from @TblD are removed by DISTINCT. NULL IDs match no PHRPA0002 row and
            // fail the date test. The test against @now, formatted by dbo.fn_formatdatetime with
            // the 'yyyymmdd' pattern, keeps only employees whose PHRPA0002 record covers today.
            string selectSql = "SELECT * FROM ( "
                           + " SELECT DISTINCT d.EmployeeID , "
                           + " pa1.FullName AS EmployeeName , "
                           + " pa2.Position , "
                           + "pa2.Organization , "
                           + "pa1.ExternalID , "
                           + "om4.OrganizationLevel "
                           + "FROM      @TblD AS d "
                           + "LEFT JOIN dbo.PHRPA0001 AS pa1 ON d.EmployeeID = pa1.EmployeeID "
                           + "LEFT JOIN dbo.PHRPA0002 AS pa2 ON d.EmployeeID = pa2.EmployeeID "
                           + "LEFT JOIN dbo.PHROM0004 AS om4 ON om4.ObjectID = pa2.Organization "
                           + "WHERE     pa2.StartDate <= @now "
                           + "AND pa2.EndDate >= @now "
                           + ") AS tbl";

            DbParameter[] param = new DbParameter[] { };
            DbParameter[] outputParam = new DbParameter[] { };
            List<WhereClause> _lstWhereClause = DictionaryData.Instance.GetWhereClauseByString(_params);

            // The declarations and the final SELECT must run in one batch, because SQL Server
            // table variables exist only within the batch that declares them.
            sqlBuilder.Append(staffSql + selectSql);
            // Runs on the connection built from the configuration section, not on the
            // DatabaseFactory object. The parameter arrays are empty because every value is
            // already spliced into the SQL text.
            mylist = mycustomdb.ExecuteToDictionary(param, ref outputParam, sqlBuilder.ToString(), ref msg);
            return mylist;
        }



    }
}
