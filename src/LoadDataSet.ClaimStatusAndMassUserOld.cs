/*
 * Builds report and user-generation data sets as lists of column-to-value dictionaries, taking
 * every input from one comma-separated parameter string. The claim-status and chart-colour queries
 * each build one SQL text, run it through the IDatabase from DatabaseFactory and return the rows,
 * or an empty list when none come back. The mass-user method runs in stages: it picks a password
 * source, collects the allowed role and profile codes, loads active employees who have no user of
 * the given type yet, adds password, profile and ChangeBy to each row, filters by company, and
 * finally drops rows whose UserName already exists in SUSER.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Expects at least eleven comma-separated fields in a fixed order: start date, end date,
        /// claim status, company, area, employee ID from, employee ID to, office, status, subtype
        /// and type; fewer fields make the indexing below throw. An empty field means that filter
        /// is left out, except claim status, which is always compared.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDCLAIMSTATUSRESULT(string _params)
        {
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>> ();

            #region Initialization

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config = System.Configuration.ConfigurationManager.GetSection ("SolreraDataAccess") as DataConfigSection;
            DbAccess Dbaccess = new DbAccess(config.DatabaseType, config.Server, config.Database, config.User, config.Password);
            DbParameter[] parameter = { };
            DbParameter[] parameter_out = { };

            string sql = string.Empty;

            string msg = string.Empty;

            #endregion Initialization

            // Each field is passed through EscapeSqlLiteral before it is put between single quotes
            // in the query text.
            string[] splitParams = _params.Split (',');
            string StartDate = EscapeSqlLiteral(splitParams[0]),
                EndDate = EscapeSqlLiteral(splitParams[1]),
                ClaimStatus = EscapeSqlLiteral(splitParams[2]),
                CompanyID = EscapeSqlLiteral(splitParams[3]),
                EmployeeArea = EscapeSqlLiteral(splitParams[4]),
                EmployeeIDFrom = EscapeSqlLiteral(splitParams[5]),
                EmployeeIDTo = EscapeSqlLiteral(splitParams[6]),
                EmployeeOffice = EscapeSqlLiteral(splitParams[7]),
                EmployeeStatus = EscapeSqlLiteral(splitParams[8]),
                EmployeeSubType = EscapeSqlLiteral(splitParams[9]),
                EmployeeType = EscapeSqlLiteral(splitParams[10]);

            // ClaimStatus is always part of the WHERE clause, so an empty value matches only rows
            // whose ClaimStatus equals the empty string.
            sql = @" SELECT  md42.*
                    FROM    dbo.PHRPA0042 AS md42 WITH ( NOLOCK )
                    WHERE   ClaimStatus = '" + ClaimStatus + @"' ";

            // An open-ended range is closed with the highest eight-digit date, so a start date
            // alone selects every claim from that date onward.
            if (StartDate != "" && EndDate == "") 
            {
                EndDate = "99991231";
            }

            // All three branches open the same employee subquery on PHRPA0002 and leave it
            // unclosed, so the filters that follow apply to md2 inside it; the closing parenthesis
            // is added once after the last filter.
            if (StartDate != "")
            {
                sql += @" AND md42.StartDate >= '" + StartDate + @"'
                            AND md42.StartDate <= '" + EndDate + @"'
                            AND EmployeeID IN ( SELECT  EmployeeID
                                                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                                                WHERE   md2.EmployeeID != ''" ;
            }
            else if (EndDate != "" && StartDate == "")
            {
                sql += @"           AND md42.StartDate <= '" + EndDate + @"'
                            AND EmployeeID IN ( SELECT  EmployeeID
                                                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                                                WHERE   md2.EmployeeID != ''";
            }
            else
            {
                sql += @"          AND EmployeeID IN ( SELECT  EmployeeID
                                                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                                                WHERE   md2.EmployeeID != ''";
            } 

            if (CompanyID != "")
            {
                sql += @" AND md2.CompanyID = '" + CompanyID + @"' ";
            }

            // Employee ID bounds are string comparisons: both bounds give an inclusive BETWEEN,
            // only a lower bound gives >=, and only an upper bound gives <=.
            if (EmployeeIDFrom != "")
            {
                if (EmployeeIDTo != "")
                {
                    sql += @" AND md2.EmployeeID BETWEEN '" + EmployeeIDFrom + @"' AND '" + EmployeeIDTo + @"'";
                }
                else
                {
                    sql += @" AND md2.EmployeeID >= '" + EmployeeIDFrom + @"'";
                }
            }
            else
            {
                // The EmployeeIDFrom == "" check repeats the outer else condition and is always
                // true at this point.
                if (EmployeeIDTo != "" && EmployeeIDFrom == "")
                {
                    sql += @" AND md2.EmployeeID <= '" + EmployeeIDTo + @"'";
                }
            }

            if (EmployeeArea != "")
            {
                sql += @" AND md2.EmployeeArea = '" + EmployeeArea + @"' ";
            }

            if (EmployeeOffice != "")
            {
                sql += @" AND md2.EmployeeOffice = '" + EmployeeOffice + @"' ";
            }

            if (EmployeeType != "")
            {
                sql += @" AND md2.EmployeeType = '" + EmployeeType + @"' ";
            }

            if (EmployeeSubType != "")
            {
                sql += @" AND md2.EmployeeSubType = '" + EmployeeSubType + @"' ";
            }

            if (EmployeeStatus != "")
            {
                sql += @" AND md2.EmployeeStatus = '" + EmployeeStatus + @"' ";
            }

            // Closes the EmployeeID IN subquery; this has to come after every md2 filter and
            // before ORDER BY, or the query text is invalid.
            sql += @" ) ";

            // Rows are sorted by employee, then start date, then HeaderSequence, so each
            // employee's claim lines come out together in date order.
            sql +=@"          ORDER BY EmployeeID ASC ,
                                StartDate ASC ,
                                  HeaderSequence ASC";

            IEnumerable<Dictionary<string, object>> data = db.GetDataDictionaryByQuery(sql, ref msg);
            // When the query returns no rows the method returns the empty list made at the start,
            // never null.
            if (data.Count () > 0)
            {
                Result = data.ToList();
            }

            return Result;
        }

        /// <summary>
        /// Takes a single template code and returns its Color values together with the matching
        /// organization level descriptions, ordered by organization level.
        /// </summary>
        public List<Dictionary<string, object>> PDSOMCHARTCOLOR(string _params)
        {
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            IDatabase db = DatabaseFactory.Create();

            List<WhereClause> Where = new List<WhereClause>();

            string withNoLock = " WITH (nolock)";
            DataConfigSection config = System.Configuration.ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string chkdbtype = config.DatabaseType;
            if (chkdbtype != "SQLServer")
            {
                withNoLock = "";
            }

            // The join to PHROMORGLVL keeps only colours whose OrganizationLevel has a row there;
            // the escaped template code is compared as a quoted literal.
            string sqlchart = @"SELECT  Color ,
		        b.OrganizationLevelDesc
	        FROM    dbo.PHROMCHARTCOLOR AS a
            JOIN PHROMORGLVL AS b ON a.OrganizationLevel = b.OrganizationLevel
	        WHERE   Template = '" + EscapeSqlLiteral(_params) + @"'
	        ORDER BY a.OrganizationLevel";

            DbParameter[] param = { };
            DbParameter[] outputParam = { };

            DataConfigSection setconfig = System.Configuration.ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dba = new DbAccess(setconfig.DatabaseType, setconfig.Server, setconfig.Database, setconfig.User, setconfig.Password);

            string msg = "";
            IEnumerable<Dictionary<string,object>> colors = db.GetDataDictionaryByQuery(sqlchart, ref msg);
            // As in the claim-status query, no rows gives an empty list rather than null.
            if (colors.Count () > 0)
            {
                Result = colors.ToList();
            }

            return Result;
        }

        /// <summary>
        /// Parameter fields used: [0] password pattern, [1] company ID or empty for all authorized
        /// companies, [2] literal password for pattern 0002, [3] user type, [4] and [5] passed to
        /// the authorization lookups, with [5] also used as the token for the current user.
        /// </summary>
        public IEnumerable<Dictionary<string,object>> PDSGENERATEMASSUSERNOUSERTYPEOLD(string _params)
        {
            
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> Where = new List<WhereClause>();

            string[] splitParam = _params.Split (',');

            // Today's date in the form DateConverter gives for the database is used below to keep
            // only employee and personnel rows valid on the current day.
            string parameter_dtmSystDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            List<Dictionary<string, object>> lstEE = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> lstUser = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> NewUser = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> ResultUser = new List<Dictionary<string, object>>();

            DataConfigSection Databaseconfig = System.Configuration.ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess Dbaccess = new DbAccess(Databaseconfig.DatabaseType, Databaseconfig.Server, Databaseconfig.Database, Databaseconfig.User, Databaseconfig.Password);
		    StringBuilder sb = new StringBuilder();

            DbParameter[] parameter = {};
            DbParameter[] parameter_out = { };

            // The user found by token supplies the ChangeBy value written into every generated
            // row.
            UserData user = UserData.GetByToken(splitParam[5]);
            string Roles = "";
           
            string parameter_Profile = "";
            // Generate password to be used later on

            string msg = "";

            string sql = "";
            // Picks the password source: 0001 makes SQL that returns the first eight characters of
            // a new GUID, 0002 returns the escaped password from field [2], and any other code
            // loads query text from PCMEPPASSPATT.
            if (splitParam[0] == "0001")
            {
                sql = "select left(NEWID(),8) AS Password";
            }
            else if (splitParam[0] == "0002")
            {
                sql = "SELECT '" + EscapeSqlLiteral(splitParam[2]) + @"' AS Password";
            }
            else
            {
                Where.Add(new WhereClause()
                {
                    FieldName = "PasswordPattern",
                    Operator = WhereClauseOperator.OP_EQUAL,
                    TargetValue = splitParam[0]
                });
                // A PCMEPPASSPATT row for the pattern code has to exist, because FirstOrDefault is
                // indexed directly; its QueryString is kept and run once per employee further
                // down.
                sql = db.GetData("PCMEPPASSPATT", Where).FirstOrDefault()["QueryString"].ToString();
            }
            // Where is reused for every lookup in this method, so it is cleared before each new
            // set of conditions.
            Where.Clear ();

            SoldeVex.PriveBex.Business.AuthorizationObject.AuthObject authObj = new SoldeVex.PriveBex.Business.AuthorizationObject.AuthObject();
            // presonnel to be used in generating mass upload for employee find based on selected parameter from web 
            IEnumerable<Dictionary<string, object>> authEmployees = authObj.ListEmpIDAuth(splitParam[4], splitParam[5]);
            if (authEmployees.Count() > 0)
            {
                Where.Add(new WhereClause()
                {
                    FieldName = "Parameter",
                    Operator = WhereClauseOperator.OP_EQUAL,
                    TargetValue = "PCMEPUSERGENERATE_ROLEID"
                });

                Where.Add(new WhereClause()
                {
                    FieldName = "Value1",
                    Operator = WhereClauseOperator.OP_EQUAL,
                    TargetValue = splitParam[3]
                });
                // PCMEPGENPARAM rows for the user type list candidate role codes in Value2.
                IEnumerable<Dictionary<string, object>> dt = db.GetData("PCMEPGENPARAM", Where);
                Where.Clear();
                if (dt.Count() > 0)
                {
                    int ix = 0;

                    IEnumerable<Dictionary<string, string>> auth_role = SoldeVex.PriveBex.Data.Element.GetData.Instance.GetStoreAuth("PCUSTROLEID", "", splitParam[4], splitParam[5]);
                    foreach (Dictionary<string, object> item in dt)
                    {
                        // A candidate role is kept only if the stored authorization list has a
                        // SubCode equal to its trimmed Value2. For example, with candidates A, B
                        // and C and only A and C authorized, Roles becomes "A,C".
                        IEnumerable<Dictionary<string, string>> authItem = auth_role.AsParallel().Where(x => x["SubCode"].ToString() == item["Value2"].ToString().Trim()).ToList();
                        if (authItem.Count() > 0)
                        {
                            // The counter ix only decides whether a comma comes first; it grows
                            // only for accepted roles, so Roles never starts with a comma.
                            if (ix == 0)
                            {
                                Roles = item["Value2"].ToString();
                            }
                            else
                            {
                                Roles = Roles + "," + item["Value2"].ToString();
                            }
                            ix++;
                        }
                    }

                }

                string EIN = authEmployees.FirstOrDefault()["EmployeeID"].ToString();
                // Drops the last two characters of the employee value before it goes between the
                // parentheses of the IN clause at the end of the query; a value shorter than two
                // characters makes Substring throw.
                EIN = EIN.Substring(0, EIN.Length - 2);
                // chek if personnel already has user name in the table SUSERGENERALDATA
                sb.Append(@" DECLARE @tbluser TABLE 
     (
        UserName VARCHAR(100) ,
        EmployeeID VARCHAR(100)
     );
     INSERT  INTO @tbluser
            SELECT DISTINCT
                    s.UserName ,
                    ug.EmployeeID
            FROM    dbo.SUSER AS s WITH ( NOLOCK )
                    INNER JOIN dbo.SUSERGENERALDATA AS ug WITH ( NOLOCK ) ON s.UserName = ug.UserName
            WHERE   s.UserType = '" + EscapeSqlLiteral(splitParam[3]) + @"'
                    AND ( ug.EmployeeID IS NOT NULL
                            AND ug.EmployeeID != ''
                        )
                  
       
    SELECT  * from ( 
            SELECT  DISTINCT
                    md1.FullName ,
                    md1.Picture ,
                    md2.EmployeeID ,
                    md2.EmployeeID AS UserName ,
                    md1.ExternalID,
                    md2.CompanyID ,
                    '" + EscapeSqlLiteral(splitParam[3]) + @"' AS UserType ,
                    '" + EscapeSqlLiteral(Roles) + @"' AS Roles ,
                    '' AS PasswordHint ,
                    '0' Lock ,
                    '0' AS Active
            FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                    INNER JOIN dbo.PHRPA0001 AS md1 WITH ( NOLOCK ) ON md2.EmployeeID = md1.EmployeeID
                    INNER JOIN dbo.PHRPA0015 AS md15 WITH ( NOLOCK ) ON md2.EmployeeID = md15.EmployeeID
            WHERE   md2.EmployeeStatus = '01'
                    AND md2.StartDate <= '" + parameter_dtmSystDate + @"'           
                    AND md2.EndDate >= '" + parameter_dtmSystDate + @"'           
                    AND md1.StartDate <= '" + parameter_dtmSystDate + @"'           
                    AND md1.EndDate >= '" + parameter_dtmSystDate + @"'           
                    AND md2.EmployeeID NOT IN ( SELECT EmployeeID           
                                                   FROM   @tbluser )           
                    AND md15.EmployeeID NOT IN ( SELECT EmployeeID           
                                                   FROM   @tbluser )           
       
       ) as tbl         
       Where  EmployeeID IN (" + EIN + " ) ");

                string msg3 = string.Empty;
                lstEE = Dbaccess.ExecuteToDictionary (parameter, ref parameter_out, sb.ToString(), ref msg3);

                               
                Where.Clear();
                Where.Add(new WhereClause()
                {
                    FieldName = "Parameter",
                    Operator = WhereClauseOperator.OP_EQUAL,
                    TargetValue = "PCMEPUSERGENERATE_PROFILEID"
                });
                Where.Add(new WhereClause()
                {
                    FieldName = "Value1",
                    Operator = WhereClauseOperator.OP_EQUAL,
                    TargetValue = splitParam[3]
                });
                // Profiles follow the same pattern as roles: PCMEPGENPARAM candidates filtered by
                // the PCUSTPROFILEID authorization list and joined with commas.
                IEnumerable<Dictionary<string, object>> dtblres = db.GetData("PCMEPGENPARAM", Where);
                if (dtblres.Count() > 0)
                {
                    int ii = 0;

                    IEnumerable<Dictionary<string, string>> auth_profile = SoldeVex.PriveBex.Data.Element.GetData.Instance.GetStoreAuth("PCUSTPROFILEID", "", splitParam[4], splitParam[5]);

                    // If the authorization list is empty, parameter_Profile stays empty and every
                    // generated row gets an empty Profile.
                    if (auth_profile.Count() > 0)
                    {
                        foreach (Dictionary<string, object> item in dtblres)
                        {
                            IEnumerable<Dictionary<string, string>> auth_profile2 = auth_profile.AsParallel().Where(x => x["SubCode"].ToString() == item["Value2"].ToString().Trim()).ToList();
                            if (auth_profile2.Count() > 0)
                            {
                                if (ii == 0)
                                {
                                    parameter_Profile = item["Value2"].ToString();
                                }
                                else
                                {
                                    parameter_Profile = parameter_Profile + "," + item["Value2"].ToString();
                                }
                                ii++;
                            }
                        }
                    }                  
                    
                }
                if (lstEE.Count() > 0)
                {
                    foreach (Dictionary<string, object> row in lstEE)
                    {
                        // Spaces are removed from the authorized employee value, and each row is
                        // kept only if its EmployeeID appears as a substring of that value.
                        string emp = authEmployees.FirstOrDefault()["EmployeeID"].ToString().Replace(" ", "");
                        string EmpDic = row["EmployeeID"].ToString();

                        if (emp.Contains(EmpDic))
                        {

                            // For a stored pattern, the quoted, escaped EmployeeID replaces every
                            // @EmployeeID in the query text, so each employee can get a password
                            // derived from their own ID; a query without @EmployeeID is run
                            // unchanged.
                            if (splitParam[0] != "0001" && splitParam[0] != "0002")
                            {
                                string sqlpw = sql.Replace("@EmployeeID", "'" + EscapeSqlLiteral(EmpDic) + "'");
                                List<Dictionary<string, object>> dtpw = Dbaccess.ExecuteToDictionary(parameter, ref parameter_out, sqlpw, ref msg);
                                string passw = dtpw.FirstOrDefault()["Password"].ToString();
                                row.Add("Password", passw);
                            }
                            else
                            {
                                // For 0001 and 0002 the same SQL is run for each row; with 0001
                                // each run creates a new GUID, so each employee gets a different
                                // eight-character password.
                                List<Dictionary<string, object>> dtpw = Dbaccess.ExecuteToDictionary(parameter, ref parameter_out, sql, ref msg);
                                string passw = dtpw.FirstOrDefault()["Password"].ToString();
                                row.Add("Password", passw);
                            }

                            // Profile and ChangeBy are added to the same dictionary that came from
                            // the query, and that dictionary object is what goes into NewUser.
                            row.Add("Profile", parameter_Profile);
                            row.Add("ChangeBy", user.UserName);
                            NewUser.Add(row);

                        }
                    }
                }
            }
            if (NewUser.Count() > 0)
            {
                // With no company given, rows are gathered for each company code in the
                // PCMEPCOMPID authorization list, so rows from companies that are not listed are
                // left out.
                if (splitParam[1] == "")
                {
                    IEnumerable<Dictionary<string, string>> auth_comp = SoldeVex.PriveBex.Data.Element.GetData.Instance.GetStoreAuth("PCMEPCOMPID", "", splitParam[4], splitParam[5]);
                    if (auth_comp.Count() > 0)
                    {
                        foreach (Dictionary<string, string> i in auth_comp)
                        {
                            IEnumerable<Dictionary<string, object>> q = NewUser.AsParallel().Where(x => x["CompanyID"].ToString() == i["SubCode"].ToString()).ToList();

                            if (q.Count() > 0)
                            {
                                lstUser.AddRange(q);

                            }
                        }
                    }
                }
                else
                {
                    // With a company given, only rows whose CompanyID text equals field [1]
                    // exactly are kept.
                    IEnumerable<Dictionary<string, object>> q = NewUser.AsParallel().Where(x => Convert.ToString(x["CompanyID"]) == splitParam[1]).ToList();

                    if (q.Count() > 0)
                    {
                        lstUser.AddRange(q);
                    }
                }

            }
            if (lstUser.Count() > 0)
            {
                // Loads every SUSER row with a non-empty UserName so that generated user names
                // already taken under any user type can be removed.
                Where.Clear();
                Where.Add(new WhereClause()
                {
                    FieldName = "UserName",
                    Operator = WhereClauseOperator.OP_NOT_EQUAL,
                    TargetValue = ""
                });
                IEnumerable<Dictionary<string, object>> res = db.GetData("SUSER", Where);
                foreach (Dictionary<string, object> itemUser in lstUser)
                {
                    // Linear scan of the loaded SUSER rows for each candidate; a candidate is
                    // returned only if no existing row has the same UserName.
                    IEnumerable<Dictionary<string, object>> cek = from q in res
                                                                  where q["UserName"].ToString() == itemUser["UserName"].ToString()
                                                                  select q;
                    if (cek.Count() == 0)
                    {
                        ResultUser.Add(itemUser);
                    }
                }
                return ResultUser;
            }
            else
            {
                // Reached only when no rows survived the filters, so the result here is always an
                // empty list.
                return lstUser;
            }


        }
    }
}
