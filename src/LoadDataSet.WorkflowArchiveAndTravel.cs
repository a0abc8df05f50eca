/*
 * Runs SELECT queries for a workflow archive list, medical cost types, travel defaults, travel
 * route rates and accommodation rates, and returns each result as a list of column-name-to-value
 * rows. Each public method takes one comma-separated parameter string and builds SQL text, passing
 * the values through EscapeSql before running it through the data-access layer. PDSWFARCHIVE0002
 * works in two passes: it resolves the caller from a token and gathers the request IDs that caller
 * may see, then loads detail columns for just those IDs and applies the remaining filters. The
 * travel methods first look up the employee's company and grade or class for a date, then match
 * rate rows that hold either that value or '*'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Core.Util;
using System.Configuration;
using SoldeVex.PriveBex.Business.WorkFlow;
using SoldeVex.PriveBex.Service.Data.Contract.Workflow;
using SoldeVex.PriveBex.Business.AuthorizationObject;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null, which AppendFormat and string
        /// concatenation both render as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the archive rows the logged-in user may see. In _params, the entry containing
        /// Token identifies the user and the entry containing ResultType picks the query mode;
        /// everything else is passed on as a filter on the result columns. Returns an empty list
        /// when no token is given or no request IDs qualify, and throws with the database error
        /// text if any query left one.
        /// </summary>
        public List<Dictionary<string, object>> PDSWFARCHIVE0002(string _params)
        {
            // l_DatabaseAccess serves the lookup queries; dbAccess, built below from
            // configuration, runs only the final parameterised query.
            IDatabase l_DatabaseAccess = DatabaseFactory.Create();
            // The SolreraDataAccess section must be present, or the as cast yields null and the
            // constructor call on the next line throws.
            DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            DbAccess dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<Dictionary<string, object>> li_ret = new List<Dictionary<string, object>>();

            // Today's date as a string; it is written into the final query without quotes to keep
            // only PHRPA0001 person records whose StartDate..EndDate range covers today.
            string ls_CurrentDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            StringBuilder ls_SQL = new StringBuilder();
            StringBuilder ls_Final = new StringBuilder();

            // RegIDs collected by the first pass; the second pass restricts its detail query to
            // these.
            List<string> li_RunID = new List<string>();

            IWorkFlow lo_WorkFlow = new WorkFlowImplementation();
            WorkFlowInbox lo_Inbox = new WorkFlowInbox();

            string ls_Error = string.Empty;
            string ls_Token = string.Empty;
            string ls_AppType = string.Empty;
            string ls_Params = string.Empty;

            // Starts as the full parameter string; the Token and ResultType entries are cut out
            // below so only filter entries reach GetWhereClauseByString.
            ls_Params = _params;
            // RemoveEmptyEntries skips blank pieces such as the one between two adjacent commas.
            string[] ls_splitParams = _params.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < ls_splitParams.Length; i++)
            {
                // A substring test, so any entry whose text includes Token anywhere is treated as
                // the token entry.
                if (ls_splitParams[i].Contains("Token"))
                {
                    // Replace removes every occurrence of this entry's text and leaves its
                    // separating commas behind in ls_Params.
                    ls_Params = ls_Params.Replace(ls_splitParams[i], "");
                    var ls_Entry = ls_splitParams[i];
                    // The entry must carry a bracketed part, and the value is whatever follows it.
                    // Example: "Token[=]abc" gives result "=", splitting on "[=]" yields "Token"
                    // and "abc", so the token is "abc". Without both "[" and "]", pTo - pFrom is
                    // negative and Substring throws.
                    int pFrom = ls_Entry.IndexOf("[") + 1;
                    int pTo = ls_Entry.IndexOf("]");
                    String result = ls_Entry.Substring(pFrom, pTo - pFrom);
                    string[] ls_splitParams1 = ls_Entry.Split(new string[] { "[" + result + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    // Exactly two pieces are required; an empty value such as "Token[=]" or a
                    // bracket group that appears twice leaves the token unset.
                    if (ls_splitParams1.Length == 2)
                    {
                        ls_Token = ls_splitParams1[1];
                    }
                }

                // Uses the same bracket parsing as the token entry. A value of "1" selects the
                // requester view below; any other value, or none, selects the approver view.
                if (ls_splitParams[i].Contains("ResultType"))
                {
                    ls_Params = ls_Params.Replace(ls_splitParams[i], "");
                    var ls_Entry = ls_splitParams[i];
                    int pFrom = ls_Entry.IndexOf("[") + 1;
                    int pTo = ls_Entry.IndexOf("]");
                    String result = ls_Entry.Substring(pFrom, pTo - pFrom);
                    string[] ls_splitParams1 = ls_Entry.Split(new string[] { "[" + result + "]" }, StringSplitOptions.RemoveEmptyEntries);
                    if (ls_splitParams1.Length == 2)
                    {
                        ls_AppType = ls_splitParams1[1];
                    }
                }
            }


            // Without a token there is no user to scope by, so an empty list is returned before
            // any database call.
            if (string.IsNullOrWhiteSpace(ls_Token)) return li_ret;

            // Resolves the token to a user and then to the workflow login, whose emp_id drives
            // every filter that follows.
            UserData l_User = UserData.GetByToken(ls_Token);
            WfUserLogin l_Login = lo_WorkFlow.GetUserLogin(l_User);

            //Cek User Is AdminAppr
            List<WhereClause> li_where = new List<WhereClause>();
            // Loads the approver groups configured for this employee; each non-blank RoleID later
            // becomes an extra OR runapv.Groups match.
            li_where.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.Equal, TargetValue = l_Login.emp_id });

            var lst_ViewAdmin = l_DatabaseAccess.GetData("PCMWFCUSTGRUPAPPR", li_where);

            List<string> li_RoleId = new List<string>();
            foreach (var l_Group in lst_ViewAdmin)
            {
                li_RoleId.Add(l_Group["RoleID"].ToString());
            }

            // Position and employee id are escaped once here and reused in every literal of both
            // query modes.
            string lsPosition = lo_Inbox.GetPositionOfEmp(l_Login.emp_id);
            string lsEmpId = EscapeSql(l_Login.emp_id);
            string lsPositionSql = EscapeSql(lsPosition);

            // ResultType "1" returns the user's own requests with WorkflowStatus 'F': those the
            // user created, or those someone else created on the user's behalf.
            if (ls_AppType == "1")
            {
                //PersonalManager
                ls_SQL.Clear();
                ls_SQL.Append(" SELECT DISTINCT runmain.RegID ");
                ls_SQL.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) ");
                ls_SQL.AppendFormat("  WHERE runmain.EmpIDCreate = '{0}' ", lsEmpId);    //--Cek If Requester equals Approver
                ls_SQL.Append("          AND runmain.WorkflowStatus = 'F' ");
                // The two halves cannot overlap because one requires EmpIDCreate to equal the user
                // and the other requires it to differ, so UNION ALL yields no duplicate RegIDs.
                ls_SQL.Append("  UNION ALL ");
                ls_SQL.Append(" SELECT DISTINCT runmain.RegID ");
                ls_SQL.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) ");
                ls_SQL.AppendFormat("  WHERE runmain.EmpIDCreate != '{0}' ", lsEmpId);   //--Cek If Requester not equals Approver
                ls_SQL.AppendFormat("    AND runmain.EmpIDAs = '{0}' ", lsEmpId); //--Cek If OnBehalfof equals Approver
                ls_SQL.Append("          AND runmain.WorkflowStatus = 'F' ");
                // Any error text lands in ls_Error, which is checked only at the end of the
                // method.
                var li_Requests = l_DatabaseAccess.GetDataDictionaryByQuery(ls_SQL.ToString(), ref ls_Error);

                foreach (var item in li_Requests)
                {
                    li_RunID.Add(item["RegID"].ToString());
                }
            }
            else
            {
                // The approver view has two queries joined by UNION ALL, and both exclude requests
                // that the user created or is the on-behalf employee of.
                ls_SQL.Clear();
                //PersonalManager
                //memunculkan task sebagai eq peserta
                ls_SQL.Append(" SELECT DISTINCT runtask.RegID ");
                // The FROM list is comma-separated, with the join conditions in WHERE. Task and
                // approver rows are paired by RegID and Sequence, so an approver rule applies only
                // to its own step.
                ls_SQL.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                ls_SQL.Append("        PCMWFRUNTASK AS runtask WITH ( NOLOCK ) , ");
                ls_SQL.Append("        PCMWFRUNAPPR AS runapv WITH ( NOLOCK ) ");

                //--Condition
                ls_SQL.Append("WHERE   runmain.WorkflowStatus = 'F' ");
                ls_SQL.Append("    AND runtask.RegID = runmain.RegID ");
                ls_SQL.Append("    AND runapv.RegID = runtask.RegID ");
                ls_SQL.Append("    AND runapv.Sequence = runtask.Sequence ");
                ls_SQL.AppendFormat(" AND ( runmain.EmpIDCreate != '{0}' ", lsEmpId); //--For Check Requester must not same as Approver
                ls_SQL.AppendFormat(" AND runmain.EmpIDAs != '{0}' ", lsEmpId); //--For Check OnBehalfOf must not same as Approver
                ls_SQL.Append("            ) ");
                // The approver row can match by employee id, by position, or by any of the user's
                // groups. The '{0}' != '' guards stop a blank id or position from matching
                // approver rows whose column is blank; e.g. with an empty position the arm becomes
                // runapv.Position = '' AND '' != '', which is false.
                ls_SQL.AppendFormat("  AND ( ( runapv.EmployeeID = '{0}' ", lsEmpId);
                ls_SQL.AppendFormat("  AND '{0}' != '' ", lsEmpId);
                ls_SQL.Append("              ) ");
                ls_SQL.AppendFormat("  OR ( runapv.Position = '{0}' ", lsPositionSql);
                ls_SQL.AppendFormat("       AND '{0}' != '' ", lsPositionSql);
                ls_SQL.Append("                 ) ");
                // With no groups, the loop adds nothing and only the id and position arms remain.
                foreach (string RoleId in li_RoleId)
                {
                    if (!string.IsNullOrWhiteSpace(RoleId))
                    {
                        ls_SQL.AppendFormat(" OR runapv.Groups = '{0}' ", EscapeSql(RoleId));
                    }
                }
                // Closes the OR group opened with the employee-id arm. Because AND binds tighter
                // than OR, this keeps the group matches from bypassing the exclusion conditions
                // above.
                ls_SQL.Append("            ) ");

                //AdminAppr
                //cewe yg memiliki role yg aktif dan yang memiliki user id adminappr tampil task yg bs di kelola nya saja,walau statusnya close sekalipun.
                ls_SQL.Append(" UNION ALL ");
                ls_SQL.Append(" SELECT DISTINCT runtask.RegID ");
                ls_SQL.Append("  FROM  PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                ls_SQL.Append("        PCMWFRUNTASK AS runtask WITH ( NOLOCK ) , ");
                ls_SQL.Append("        PCMWFRUNAPPR AS runapv WITH ( NOLOCK ) , ");
                ls_SQL.Append("        PCMWFRUNPIC AS runpic WITH ( NOLOCK ) ");
                ls_SQL.Append(" WHERE  runtask.RegID = runmain.RegID ");
                ls_SQL.Append("    AND runmain.WorkflowStatus = 'F' ");
                ls_SQL.Append("    AND runapv.RegID = runtask.RegID ");
                ls_SQL.Append("    AND runpic.RegID = runapv.RegID ");
                ls_SQL.Append("    AND runpic.Sequence = runapv.Sequence ");
                ls_SQL.Append("    AND runapv.Sequence = runtask.Sequence ");
                ls_SQL.AppendFormat(" AND runmain.EmpIDCreate != '{0}' ", lsEmpId); //--For Check Requester must not same as Approver
                ls_SQL.AppendFormat(" AND runmain.EmpIDAs != '{0}' ", lsEmpId); //--For Check OnBehalfOf must not same as Approver
                ls_SQL.Append("       AND runtask.TaskStatus = 'C' ");
                ls_SQL.AppendFormat(" AND runpic.PICEmpID = '{0}' ", lsEmpId);
                // Here the employee arm requires the approver to be someone other than the user,
                // while the position and group arms still match the user's own position or groups.
                ls_SQL.AppendFormat(" AND ( ( runapv.EmployeeID != '{0}' ", lsEmpId);
                ls_SQL.AppendFormat("       AND '{0}' != '' ", lsEmpId);
                ls_SQL.Append("     ) ");
                ls_SQL.AppendFormat("   OR ( runapv.Position = '{0}' ", lsPositionSql);
                ls_SQL.AppendFormat("       AND '{0}' != '' ", lsPositionSql);
                ls_SQL.Append("             ) ");
                foreach (string RoleId in li_RoleId)
                {
                    if (!string.IsNullOrWhiteSpace(RoleId))
                    {
                        ls_SQL.AppendFormat(" OR runapv.Groups = '{0}' ", EscapeSql(RoleId));
                    }
                }
                ls_SQL.Append("                    ) ");

                // The whole text, two SELECTs joined by UNION ALL, runs as one query.
                var li_Requests = l_DatabaseAccess.GetDataDictionaryByQuery(ls_SQL.ToString(), ref ls_Error);

                foreach (var item in li_Requests)
                {
                    li_RunID.Add(item["RegID"].ToString());
                }
            }


            // The second pass runs only when the first pass found IDs; otherwise li_ret stays
            // empty and only the error check follows.
            if (li_RunID.Count() > 0)
            {
                // Wrapping the query as Tbl means any filter text appended after it is evaluated
                // against the output column names, including computed ones such as BizFlowName or
                // LastAction.
                ls_Final.Append(" SELECT  * FROM ( SELECT DISTINCT ");
                ls_Final.Append("                        runmain.CreateDate , ");
                ls_Final.Append("                        runmain.ChangeDate , ");
                ls_Final.Append("                        runmain.BizProcID , ");
                ls_Final.Append("                        defproc.BizProcessName , ");
                ls_Final.Append("                        runmain.RegID , ");
                ls_Final.Append("                        runmain.TaskIDLast AS TaskIDRun , ");
                ls_Final.Append("                        runmain.BizflowID AS BizFlowID , ");
                ls_Final.Append("                        ( SELECT TOP ( 1 ) ");
                ls_Final.Append("                                    defwf.BizFlowName ");
                ls_Final.Append("                          FROM      PCMWFDEFBIZFLOW AS defwf WITH ( NOLOCK ) ");
                ls_Final.Append("                          WHERE     defwf.BizFlowID = runmain.BizflowID ");
                ls_Final.Append("                                    AND defwf.Active = '1' ");
                ls_Final.Append("                        ) AS BizFlowName , ");
                // Sequence is always 0 in this result.
                ls_Final.Append("                        0 Sequence , ");
                ls_Final.Append("                        runmain.EmpIDCreate AS RequesterID , ");
                // The requester is shown as "id - name" using the PHRPA0001 record valid today.
                // Under SQL Server's default null concatenation, the whole value is NULL when no
                // such record exists.
                ls_Final.Append("                        runmain.EmpIDCreate + ' - ' ");
                ls_Final.Append("                        + ( SELECT TOP ( 1 ) ");
                ls_Final.Append("                                    p.FullName ");
                ls_Final.Append("                            FROM    PHRPA0001 AS p WITH ( NOLOCK ) ");
                ls_Final.AppendFormat("                      WHERE   p.StartDate <= {0} ", ls_CurrentDate);
                ls_Final.AppendFormat("                          AND p.EndDate >= {0} ", ls_CurrentDate);
                ls_Final.Append("                         AND EmployeeID = runmain.EmpIDCreate ) AS RequesterIDName , ");
                ls_Final.Append("                        runmain.EmpIDAs AS OnBehalf , ");
                // OnBehalfName uses the pers row joined below, which is already limited to records
                // valid today.
                ls_Final.Append("                        runmain.EmpIDAs + ' - ' + pers.FullName AS OnBehalfName , ");
                ls_Final.Append("                        ( SELECT TOP ( 1 ) ");
                ls_Final.Append("                                    deftask.TaskName ");
                ls_Final.Append("                          FROM      PCMWFDEFTASK AS deftask WITH ( NOLOCK ) ");
                ls_Final.Append("                          WHERE     deftask.TaskID = runmain.TaskIDLast ");
                ls_Final.Append("                                AND deftask.BizFlowID = runmain.BizflowID ");
                ls_Final.Append("                                    AND deftask.Active = '1' ) AS TaskName , ");
                ls_Final.Append("                        runmain.Description , ");
                ls_Final.Append("                        runmain.Subject , ");
                // LastAction, LastActionPIC and LastActionDate each re-select, with the same
                // ordering, the task with the highest Sequence among FlowType '200' or '400' rows
                // for this request.
                ls_Final.Append("                        ( SELECT TOP ( 1 ) ");
                ls_Final.Append("                                    ( SELECT TaskName ");
                ls_Final.Append("                                      FROM      PCMWFDEFTASK ");
                ls_Final.Append("                                      WHERE     BizFlowID = a.BizFlowID ");
                ls_Final.Append("                                                AND TaskID = a.TaskID ");
                ls_Final.Append("                                    ) ");
                ls_Final.Append("                          FROM      PCMWFRUNTASK a ");
                ls_Final.Append("                          WHERE     RegID = runmain.RegID ");
                ls_Final.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                ls_Final.Append("                          ORDER BY  a.Sequence DESC ");
                ls_Final.Append("                        ) AS LastAction , ");
                ls_Final.Append("                        ( SELECT TOP ( 1 ) ");
                ls_Final.Append("                                    ExecuteUser ");
                ls_Final.Append("                          FROM      PCMWFRUNTASK a ");
                ls_Final.Append("                          WHERE     RegID = runmain.RegID ");
                ls_Final.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                ls_Final.Append("                          ORDER BY  a.Sequence DESC ");
                ls_Final.Append("                        ) AS LastActionPIC , ");
                ls_Final.Append("                        ( SELECT TOP ( 1 ) ");
                // Uses ExecuteDate when it is present and non-empty, otherwise falls back to
                // InboundDate.
                ls_Final.Append("                                    CASE WHEN ( ExecuteDate IS NOT NULL ");
                ls_Final.Append("                                                AND ExecuteDate <> '' ");
                ls_Final.Append("                                              ) THEN ExecuteDate ");
                ls_Final.Append("                                         ELSE InboundDate ");
                ls_Final.Append("                                    END ");
                ls_Final.Append("                          FROM      PCMWFRUNTASK a ");
                ls_Final.Append("                          WHERE     RegID = runmain.RegID ");
                ls_Final.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                ls_Final.Append("                          ORDER BY  a.Sequence DESC ");
                ls_Final.Append("                        ) AS LastActionDate , ");
                // StartDate and EndDate are both the first eight characters of the request's
                // CreateDate, so they always hold the same value.
                ls_Final.Append("                        ( SELECT    SUBSTRING(CreateDate, 1, 8) ");
                ls_Final.Append("                          FROM      PCMWFRUNMAIN ");
                ls_Final.Append("                          WHERE     RegID = runmain.RegID ");
                ls_Final.Append("                        ) AS StartDate , ");
                ls_Final.Append("                        ( SELECT    SUBSTRING(CreateDate, 1, 8) ");
                ls_Final.Append("                          FROM      PCMWFRUNMAIN ");
                ls_Final.Append("                          WHERE     RegID = runmain.RegID ");
                ls_Final.Append("                        ) AS EndDate ");
                // These are inner joins. A request appears only if it has business data linked to
                // an active process definition and its on-behalf employee has a PHRPA0001 record
                // valid today; any other RegID from the first pass is dropped here.
                ls_Final.Append("              FROM      PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                ls_Final.Append("                        PHRPA0001 AS pers WITH ( NOLOCK ) , ");
                ls_Final.Append("                        PCMWFRUNBIZDATA AS runbizdata WITH ( NOLOCK ) , ");
                ls_Final.Append("                        PCMWFDEFBIZPROC AS defproc WITH ( NOLOCK ) ");
                ls_Final.Append("              WHERE     runbizdata.RegID = runmain.RegID ");
                ls_Final.Append("                        AND defproc.Active = '1' ");
                ls_Final.Append("                        AND defproc.BizProcessID = runbizdata.BizProcessID ");
                ls_Final.Append("                        AND ( pers.EmployeeID = runmain.EmpIDAs ) ");
                ls_Final.AppendFormat("                        AND pers.StartDate <= {0} ", ls_CurrentDate);
                ls_Final.AppendFormat("                        AND pers.EndDate >= {0} ", ls_CurrentDate);
                ls_Final.Append(" AND ");
                // Joins the IDs with a leading comma, then drops the first character; e.g. 12 and
                // 15 give ",12,15" and then "12,15". The list is non-empty here, so the Substring
                // call is in range.
                string lsRunID = "";
                foreach (var item in li_RunID)
                {
                    lsRunID += "," + item;
                }
                lsRunID = lsRunID.Substring(1, lsRunID.Length - 1);

                // The RegIDs are inserted unquoted, exactly as they were read from the first-pass
                // results.
                ls_Final.AppendFormat(" runmain.RegID IN ( {0} ) ", lsRunID);
                ls_Final.Append(" ) AS Tbl ");

                List<WhereClause> liWhere = new List<WhereClause>();
                // The leftover parameters, with the Token and ResultType entries removed, become
                // where clauses. ConstructSQLQueryWhereClause fills li_WhereParams by ref, and
                // those parameters are sent with the final SQL.
                liWhere = DictionaryData.Instance.GetWhereClauseByString(ls_Params);

                DbParameter[] li_WhereParams = new DbParameter[0];
                DbParameter[] li_OutputParams = new DbParameter[0];

                var ls_whereClause = l_DatabaseAccess.ConstructSQLQueryWhereClause(liWhere, ref li_WhereParams);

                // The clause text is appended only if at least one filter was parsed.
                if (liWhere.Count > 0)
                {
                    ls_Final.Append(ls_whereClause);
                }

                ls_Final.Append(" ORDER BY RegID DESC ");

                // Runs the final query on dbAccess with the filter parameters; its error text also
                // goes to ls_Error.
                li_ret = dbAccess.ExecuteToDictionary(li_WhereParams, ref li_OutputParams, ls_Final.ToString(), ref ls_Error);
            }
            // Any error text left in ls_Error by the queries above is raised as an exception
            // instead of returning rows.
            if (ls_Error != "")
            {
                throw new Exception(ls_Error);
            }
            return li_ret;
        }

        /// <summary>
        /// For medical cost types, _params is parsed into where clauses on PHRBNMEDTREATCOVER, and
        /// the CostType values of the matching cover rows select the PHRBNMEDCOSTYP rows returned.
        /// When no cover rows match, the result is an empty list.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDCOSTYP(string _params)
        {
            List<Dictionary<string, object>> lsRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_where = "";
            string ls_Error = "";

            whereclause = DictionaryData.Instance.GetWhereClauseByString(_params);
            var li_CostType = l_DatabaseAccess.GetData("PHRBNMEDTREATCOVER", whereclause);
            if (li_CostType.Count() > 0)
            {
                int i = 0;
                // Builds a quoted, comma-separated list: cost types A and B give 'A','B'.
                // Duplicates are repeated, which IN tolerates.
                foreach (var item in li_CostType)
                {
                    if (i == 0)
                    {
                        ls_where = "'" + EscapeSql(item["CostType"].ToString()) + "'";
                    }
                    else
                    {
                        ls_where = ls_where + ",'" + EscapeSql(item["CostType"].ToString()) + "'";
                    }
                    i++;
                }
            }
            else
            {
                return lsRet;
            }

            // Reached only with at least one cover row, so the IN clause is always added.
            if (ls_where != "")
            {
                ls_where = " WHERE CostType IN (" + ls_where + ")";
            }

            string ls_query = " SELECT * FROM PHRBNMEDCOSTYP  WITH (NOLOCK) " + ls_where;
            var li_CostType1 = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);

            // An empty result leaves lsRet as the empty list created at the start.
            if (li_CostType1.Count() > 0)
                lsRet = li_CostType1.ToList();
            return lsRet;
        }

        /// <summary>
        /// Looks up an employee's CompanyID, PayrollGrade and PayrollClass for a date. _params must
        /// hold the employee id first and the date second, or reading splitter[1] throws.
        /// </summary>
        public List<Dictionary<string, object>> GetEmployeeGradeClass(string _params)
        {
            List<Dictionary<string, object>> liRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_Error = "";

            // Split keeps empty entries, so positions stay fixed: index 0 is the employee id and
            // index 1 the date, and callers that pass more entries also read indexes 2 and 3.
            string[] splitter = _params.Split(new char[] { ',' });

            // Only records with EmployeeStatus '01' whose StartDate..EndDate range covers the date
            // count, and the dates are compared as quoted strings. The LEFT JOIN to PHRPA0003 has
            // no date condition, so an employee with several PHRPA0003 rows yields several rows,
            // and grade and class are null when there is none.
            string ls_query = @" SELECT  md2.CompanyID ,
                                         md3.PayrollGrade ,
                                         md3.PayrollClass
                                 FROM    dbo.PHRPA0002  AS md2 WITH (NOLOCK)
                                         LEFT JOIN PHRPA0003 AS md3 WITH (NOLOCK) ON md2.EmployeeID = md3.EmployeeID
                                 WHERE   md2.EmployeeStatus = '01'
                                         AND md2.StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                         AND md2.EmployeeID = '" + EscapeSql(splitter[0]) + @"'
                                         AND md2.EndDate >= '" + EscapeSql(splitter[1]) + @"'";

            var li_Result = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);
            if (li_Result.Count() > 0)
                liRet = li_Result.ToList();
            return liRet;
        }

        /// <summary>
        /// Takes the first grade/class row for the employee and date, then selects PHRTVTOEMP rows
        /// whose PayrollClass, PayrollGrade and CompanyID each equal the employee's value or '*',
        /// and whose date range covers the date. When the employee has no row, an empty list is
        /// returned.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVDEFAULT(string _params)
        {
            List<Dictionary<string, object>> lsRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_Error = "";

            string[] splitter = _params.Split(new char[] { ',' });

            // The lookup has no ORDER BY, so when there are several rows, the one used is
            // whichever the database returns first.
            Dictionary<string, object> gradeClass = GetEmployeeGradeClass(_params).FirstOrDefault();
            if (gradeClass == null)
                return lsRet;

            // A '*' in a row matches any value. A row may match some columns exactly and others by
            // wildcard, and all such rows are returned without ranking.
            string ls_query = @" SELECT  *
                                   FROM    PHRTVTOEMP
                                   WHERE   ( PayrollClass = '*'
                                             OR PayrollClass = '" + EscapeSql(gradeClass["PayrollClass"].ToString()) + @"'
                                          )
                                          AND ( PayrollGrade = '*'
                                                 OR PayrollGrade = '" + EscapeSql(gradeClass["PayrollGrade"].ToString()) + @"'
                                               ) " +
                                @" AND ( CompanyID = '*'
                                                 OR CompanyID = '" + EscapeSql(gradeClass["CompanyID"].ToString()) + @"'
                                               )   " +
                                @"   AND StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                               AND EndDate >= '" + EscapeSql(splitter[1]) + "'";

            var li_Result = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);
            if (li_Result.Count() > 0)
                lsRet = li_Result.ToList();
            return lsRet;
        }

        /// <summary>
        /// Works like GetEmployeeGradeClass but returns TravelClass and TravelGrade from PHRPA0060
        /// instead of the payroll columns.
        /// </summary>
        public List<Dictionary<string, object>> GetEmployeeGradeClassMD(string _params)
        {
            List<Dictionary<string, object>> liRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_Error = "";

            string[] splitter = _params.Split(new char[] { ',' });

            // The PHRPA0060 date checks sit in the ON clause, not WHERE, so the employee row is
            // still returned when no travel record covers the date; TravelClass and TravelGrade
            // are then null.
            string ls_query = @" SELECT  md2.CompanyID ,
                                         md60.TravelClass ,
                                         md60.TravelGrade
                                 FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                                         LEFT JOIN PHRPA0060 AS md60 WITH ( NOLOCK ) ON md2.EmployeeID = md60.EmployeeID
                                         AND md60.StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                         AND md60.EndDate >= '" + EscapeSql(splitter[1]) + @"'
                                 WHERE   md2.EmployeeStatus = '01'
                                         AND md2.StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                         AND md2.EmployeeID = '" + EscapeSql(splitter[0]) + @"'
                                         AND md2.EndDate >= '" + EscapeSql(splitter[1]) + "'";

            var li_Result = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);
            if (li_Result.Count() > 0)
                liRet = li_Result.ToList();
            return liRet;
        }

        /// <summary>
        /// Returns travel route rates. _params holds employee id, date, travel type and currency in
        /// that order. Rows in phrtvtoroute must match the currency exactly and match company,
        /// travel type, grade and class either exactly or by '*', within the date. Returns an empty
        /// list when the employee has no active record at the date.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVTOROUTE(string _params)
        {
            List<Dictionary<string, object>> lsRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_Error = "";

            // splitter needs four entries, because indexes 2 (travel type) and 3 (currency) are
            // read below; a shorter string makes that indexing throw.
            string[] splitter = _params.Split(new char[] { ',' });
            Dictionary<string, object> gradeClass = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> gradeClassMD = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            if (gradeClassMD == null)
                return lsRet;

            // Currency is the only column without a '*' alternative, so rows stored for another
            // currency, or with '*' as currency, never match.
            string ls_query = @" SELECT  *
                               FROM    dbo.phrtvtoroute WITH ( NOLOCK )
                               WHERE   (CompanyID = '" + EscapeSql(gradeClassMD["CompanyID"].ToString()) + @"' OR CompanyID='*')
                                       AND( Currency = '" + EscapeSql(splitter[3]) + @"')
                                       AND( TravelType = '" + EscapeSql(splitter[2]) + @"' OR TravelType='*')
                                       AND( TravelGrade  = '" + EscapeSql(gradeClassMD["TravelGrade"].ToString()) + @"' OR TravelGrade='*')
                                       AND( TravelClass ='" + EscapeSql(gradeClassMD["TravelClass"].ToString()) + @"' OR TravelClass='*')
                                       AND StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                       AND EndDate >= '" + EscapeSql(splitter[1]) + "'";

            var li_Result = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);
            if (li_Result.Count() > 0)
                lsRet = li_Result.ToList();
            return lsRet;
        }

        /// <summary>
        /// Returns accommodation rates, using the same parameter layout and matching rules as
        /// PDSTVTOROUTE, applied to PHRTVTOACCOM.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVTOACCOM(string _params)
        {
            List<Dictionary<string, object>> lsRet = new List<Dictionary<string, object>>();

            IDatabase l_DatabaseAccess = DatabaseFactory.Create();

            var dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            var dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database,
                dataConfigSection.User, dataConfigSection.Password);

            List<WhereClause> whereclause = new List<WhereClause>();
            string ls_Error = "";

            string[] splitter = _params.Split(new char[] { ',' });
            Dictionary<string, object> gradeClass = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> gradeClassMD = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            // Returns the empty list when the employee has no active record with status '01' at
            // the date.
            if (gradeClassMD == null)
                return lsRet;

            // As in the route query, the travel class and grade come from the PHRPA0060 lookup and
            // may be null when no travel record covers the date.
            string ls_query = @" SELECT  *
                               FROM    dbo.PHRTVTOACCOM WITH ( NOLOCK )
                              WHERE   (CompanyID = '" + EscapeSql(gradeClassMD["CompanyID"].ToString()) + @"' OR CompanyID='*')
                                       AND( Currency = '" + EscapeSql(splitter[3]) + @"')
                                       AND( TravelType = '" + EscapeSql(splitter[2]) + @"' OR TravelType='*')
                                       AND( TravelGrade  = '" + EscapeSql(gradeClassMD["TravelGrade"].ToString()) + @"' OR TravelGrade='*')
                                       AND( TravelClass ='" + EscapeSql(gradeClassMD["TravelClass"].ToString()) + @"' OR TravelClass='*')
                                       AND StartDate <= '" + EscapeSql(splitter[1]) + @"'
                                       AND EndDate >= '" + EscapeSql(splitter[1]) + "'";
            var li_Result = l_DatabaseAccess.GetDataDictionaryByQuery(ls_query, ref ls_Error);
            if (li_Result.Count() > 0)
                lsRet = li_Result.ToList();
            return lsRet;
        }
    }
}
