/*
 * Returns the rows of a workflow request list for the user behind a token, as one dictionary per
 * row. The comma-separated parameter string is parsed first: the Token and ResultType pieces are
 * pulled out, and every other piece is left as a filter. The token gives an employee, and that
 * employee's groups and position are then looked up. ResultType "1" picks one query of request IDs
 * and any other value picks another. The IDs found feed a final query that joins each request to
 * its process, task and personnel data, applies the leftover filters and sorts by RegID
 * descending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;

using SoldeVex.PriveBex.Business.AuthorizationObject;
using SoldeVex.PriveBex.Business.WorkFlow;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Service.Data.Contract;
using SoldeVex.PriveBex.Service.Data.Contract.Workflow;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Returns an empty list when no usable Token piece is present or when the ID query matches
        /// nothing. Otherwise it returns whatever ExecuteToDictionary gives for the built query.
        /// </summary>
        public List<Dictionary<string, object>> PDSWFOUTBOX0002(string _params)
        {
            var db = DatabaseFactory.Create();
            // The "SolreraDataAccess" section holds the connection settings for the final query
            // only. If the section is missing, the "as" cast yields null and the next line throws
            // NullReferenceException.
            DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;

            DbAccess dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database, dataConfigSection.User, dataConfigSection.Password);
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strErrMsg = string.Empty;
            // Today's date, formatted by DatetimeToDateStrDB8, is spliced into the query unquoted.
            // It keeps only personnel rows whose StartDate to EndDate period covers today.
            string Date = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            StringBuilder sbQuery = new StringBuilder();

            StringBuilder sbQuerResult = new StringBuilder();
            List<string> lstReqID = new List<string>();
            IWorkFlow iWorkFlow = new WorkFlowImplementation();
            WorkFlowInbox inbox = new WorkFlowInbox();

            var token = string.Empty;
            var type = string.Empty;

            // filterParams starts as the full string and loses the Token and ResultType pieces
            // below. What remains becomes the where clause of the final query.
            string filterParams = _params;
            string resultParam = _params;
            string[] resultParamSplit = resultParam.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            #region Create Lookup Param

            for (int i = 0; i < resultParamSplit.Length; i++)
            {
                // A piece must look like "prefix[Name]value". Both checks run on every piece, so
                // one piece containing both words feeds both values.
                if (resultParamSplit[i].Contains("Token"))
                {
                    var addressParam = resultParamSplit[i];
                    filterParams = filterParams.Replace(addressParam, "");

                    // If the piece has no "[" or "]", the indexes become 0 and -1, and Substring
                    // throws ArgumentOutOfRangeException.
                    var startIndex = addressParam.IndexOf("[") + 1;
                    var endIndex = addressParam.IndexOf("]");
                    string paramName = addressParam.Substring(startIndex, endIndex - startIndex);

                    // Splitting on the bracketed name with RemoveEmptyEntries gives the text
                    // before and after it. For example, "p[Token]abc" gives {"p","abc"}, so the
                    // token is "abc". "[Token]abc" gives only {"abc"}, so the length check fails
                    // and the token stays empty.
                    var param = addressParam.Split(new string[] { "[" + paramName + "]" }, StringSplitOptions.RemoveEmptyEntries);

                    if (param.Length == 2)
                    {
                        token = param[1];
                    }
                }
                if (resultParamSplit[i].Contains("ResultType"))
                {
                    var addressParam = resultParamSplit[i];
                    // Removing the piece leaves its comma in filterParams; only the piece text
                    // itself is taken out.
                    filterParams = filterParams.Replace(addressParam, "");

                    var startIndex = addressParam.IndexOf("[") + 1;
                    var endIndex = addressParam.IndexOf("]");
                    string paramName = addressParam.Substring(startIndex, endIndex - startIndex);

                    var param = addressParam.Split(new string[] { "[" + paramName + "]" }, StringSplitOptions.RemoveEmptyEntries);

                    if (param.Length == 2)
                    {
                        type = param[1];
                    }
                }
            }

            #endregion

            // No token means no user, so the method stops before any database lookup.
            if (string.IsNullOrWhiteSpace(token))
                return result;

            UserData user = UserData.GetByToken(token);
            WfUserLogin userLogin = iWorkFlow.GetUserLogin(user);

            #region Get By Group & Role

            // The rows of PCMWFCUSTGRUPAPPR for this employee supply the RoleID values. The
            // approver match in the non-"1" query tests each of them against runapv.Groups.
            List<WhereClause> whereGroup = new List<WhereClause>();
            whereGroup.Add(new WhereClause
            {
                FieldName = "EmployeeID",
                Operator = WhereClauseOperator.Equal,
                TargetValue = userLogin.emp_id
            });

            var psGetGroup = db.GetData("PCMWFCUSTGRUPAPPR", whereGroup);

            List<string> sRoleIds = new List<string>();
            foreach (var item in psGetGroup)
            {
                sRoleIds.Add(item["RoleID"].ToString());
            }

            var sPosition = inbox.GetPositionOfEmp(userLogin.emp_id);

            // Single quotes are doubled because these values are spliced into SQL literals. For
            // example, O'Neil becomes O''Neil. A null emp_id or position becomes an empty string.
            string sEmpId = (Convert.ToString(userLogin.emp_id) ?? string.Empty).Replace("'", "''");
            string sPositionSql = (sPosition ?? string.Empty).Replace("'", "''");

            #endregion

            #region QueryNotFinish

            // Only the exact string "1" takes this branch. An empty or missing ResultType falls
            // through to the else branch.
            if (type == "1")
            {
                #region Usr Proxy ada tarolahan sequence

                sbQuery.Clear();
                // The first half matches requests with status 'U' that the user created. The
                // second half matches requests that someone else created with the user in EmpIDAs.
                // Because the halves test EmpIDCreate with = and !=, they do not return the same
                // rows.
                sbQuery.Append(" SELECT DISTINCT runmain.RegID ");
                sbQuery.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) ");
                sbQuery.AppendFormat("  WHERE runmain.EmpIDCreate = '{0}' ", sEmpId);
                sbQuery.Append("          AND runmain.WorkflowStatus = 'U' ");

                sbQuery.Append(" UNION ALL ");
                sbQuery.Append(" SELECT DISTINCT runmain.RegID ");
                sbQuery.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) ");
                sbQuery.AppendFormat("  WHERE runmain.EmpIDCreate != '{0}' ", sEmpId);
                sbQuery.AppendFormat("    AND runmain.EmpIDAs = '{0}' ", sEmpId);
                sbQuery.Append("          AND runmain.WorkflowStatus = 'U' ");

                var requests = db.GetDataDictionaryByQuery(sbQuery.ToString(), ref strErrMsg);
                foreach (var item in requests)
                {
                    lstReqID.Add(item["RegID"].ToString());
                }

                #endregion
            }
            else
            {

                #region Usr Proxy yg tidak ada tersimpan pada sequence

                sbQuery.Clear();
                sbQuery.Append(" SELECT DISTINCT runtask.RegID ");
                sbQuery.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                sbQuery.Append("        PCMWFRUNTASK AS runtask WITH ( NOLOCK ) , ");
                sbQuery.Append("        PCMWFRUNAPPR AS runapv WITH ( NOLOCK ) ");
                // Main, task and approval rows are joined on RegID, and task and approval rows
                // also on Sequence, so each approval row is paired with the task of the same step.
                sbQuery.Append("  WHERE runmain.WorkflowStatus = 'U' ");
                sbQuery.Append("    AND runtask.RegID = runmain.RegID ");
                sbQuery.Append("    AND runapv.RegID = runtask.RegID ");
                sbQuery.Append("    AND runapv.Sequence = runtask.Sequence ");
                // Requests the user created, or that were made with the user in EmpIDAs, are
                // excluded here. Those are the ones the "1" branch returns.
                sbQuery.AppendFormat("   AND ( runmain.EmpIDCreate != '{0}' ", sEmpId);
                sbQuery.AppendFormat("     AND runmain.EmpIDAs != '{0}' ) ", sEmpId);
                // Each `'{0}' != ''` guard stops an empty employee ID or position from matching
                // approval rows whose column is also empty.
                sbQuery.AppendFormat("   AND ( ( runapv.EmployeeID = '{0}' ", sEmpId);
                sbQuery.AppendFormat("      AND '{0}' != '' ) ", sEmpId);
                sbQuery.AppendFormat(" OR ( runapv.Position = '{0}' AND '{0}' != '' ) ", sPositionSql);
                // Each non-blank role adds one more OR alternative inside the parenthesis opened
                // at the EmployeeID test. The parenthesis closes after the loop, so with no roles
                // only the employee and position tests remain.
                foreach (var sRoleId in sRoleIds)
                {
                    if (!string.IsNullOrWhiteSpace(sRoleId))
                    {
                        sbQuery.AppendFormat(" OR runapv.Groups = '{0}' ", sRoleId.Replace("'", "''"));
                    }
                }
                sbQuery.Append("                           ) ");

                sbQuery.Append(" UNION ALL ");
                sbQuery.Append(" SELECT DISTINCT runtask.RegID ");
                sbQuery.Append("   FROM PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                sbQuery.Append("        PCMWFRUNTASK AS runtask WITH ( NOLOCK ) , ");
                sbQuery.Append("        PCMWFRUNAPPR AS runapv WITH ( NOLOCK ) , ");
                sbQuery.Append("        PCMWFRUNPIC AS runpic WITH ( NOLOCK ) ");
                // The second half also requires a PCMWFRUNPIC row for the same RegID and Sequence
                // whose PICEmpID is the user, on a task with TaskStatus 'C'.
                sbQuery.Append("  WHERE runmain.WorkflowStatus = 'U' ");
                sbQuery.Append("    AND runtask.RegID = runmain.RegID ");
                sbQuery.Append("    AND runapv.RegID = runtask.RegID ");
                sbQuery.Append("    AND runpic.RegID = runapv.RegID ");
                sbQuery.Append("    AND runpic.Sequence = runapv.Sequence ");
                sbQuery.Append("    AND runapv.Sequence = runtask.Sequence ");
                sbQuery.AppendFormat("  AND runmain.EmpIDCreate != '{0}' ", sEmpId);
                sbQuery.AppendFormat("  AND runmain.EmpIDAs != '{0}' ", sEmpId);
                sbQuery.Append("  AND runtask.TaskStatus = 'C' ");
                sbQuery.AppendFormat(" AND runpic.PICEmpID = '{0}' ", sEmpId);
                // This group mirrors the first half's approver test with the EmployeeID comparison
                // inverted, and it is closed the same way after the role loop.
                sbQuery.AppendFormat(" AND ( ( runapv.EmployeeID != '{0}' ", sEmpId);
                sbQuery.AppendFormat("     AND '{0}' != '' ) ", sEmpId);
                sbQuery.AppendFormat(" OR ( runapv.position = '{0}' AND '{0}' != '' ) ", sPositionSql);
                foreach (var sRoleId in sRoleIds)
                {
                    if (!string.IsNullOrWhiteSpace(sRoleId))
                    {
                        sbQuery.AppendFormat(" OR runapv.Groups = '{0}' ", sRoleId.Replace("'", "''"));
                    }
                }
                sbQuery.Append("                           ) ");

                // UNION ALL keeps duplicate RegIDs across the two halves. Duplicates only repeat
                // values in the IN list later, which does not change which rows match.
                var requests = db.GetDataDictionaryByQuery(sbQuery.ToString(), ref strErrMsg);

                foreach (var item in requests)
                {
                    lstReqID.Add(item["RegID"].ToString());
                }

                #endregion
            }

            #endregion

            // With no request IDs, no final query is sent and the empty result list is returned.
            if (lstReqID.Count() > 0)
            {

                #region Query Outbox
                // The inner select is wrapped as the derived table Tbl. That lets the appended
                // filter and the ORDER BY refer to output aliases such as TaskIDRun,
                // RequesterIDName or LastAction.
                sbQuerResult.Append(" SELECT  * FROM ( SELECT DISTINCT ");
                sbQuerResult.Append("                        runmain.CreateDate , ");
                sbQuerResult.Append("                        runmain.ChangeDate , ");
                sbQuerResult.Append("                        runmain.BizProcID , ");
                sbQuerResult.Append("                        defproc.BizProcessName , ");
                sbQuerResult.Append("                        runmain.RegID , ");
                sbQuerResult.Append("                        runmain.TaskIDLast AS TaskIDRun , ");
                sbQuerResult.Append("                        runmain.BizflowID AS BizFlowID , ");
                // TOP (1) subqueries turn lookups that could match several rows into a single
                // value, here the first active flow definition name.
                sbQuerResult.Append("                        ( SELECT TOP ( 1 ) ");
                sbQuerResult.Append("                                    defwf.BizFlowName ");
                sbQuerResult.Append("                          FROM      PCMWFDEFBIZFLOW AS defwf WITH ( NOLOCK ) ");
                sbQuerResult.Append("                          WHERE     defwf.BizFlowID = runmain.BizflowID ");
                sbQuerResult.Append("                                    AND defwf.Active = '1' ");
                sbQuerResult.Append("                        ) AS BizFlowName , ");
                // Sequence is a constant 0 in every row.
                sbQuerResult.Append("                        0 Sequence , ");
                sbQuerResult.Append("                        runmain.EmpIDCreate AS RequesterID , ");
                // If no personnel row covers today's date, the subquery yields NULL, and string
                // concatenation with NULL normally gives NULL for RequesterIDName.
                sbQuerResult.Append("                        runmain.EmpIDCreate + ' - ' ");
                sbQuerResult.Append("                        + ( SELECT TOP ( 1 ) ");
                sbQuerResult.Append("                                    p.FullName ");
                sbQuerResult.Append("                            FROM    PHRPA0001 AS p WITH ( NOLOCK ) ");
                sbQuerResult.AppendFormat("                      WHERE   p.StartDate <= {0} ", Date);
                sbQuerResult.AppendFormat("                          AND p.EndDate >= {0} ", Date);
                sbQuerResult.Append("                         AND EmployeeID = runmain.EmpIDCreate ) AS RequesterIDName , ");
                sbQuerResult.Append("                        runmain.EmpIDAs AS OnBehalf , ");
                // OnBehalfName comes from the joined pers row. Because of the inner join, a
                // request whose EmpIDAs has no personnel row valid today is dropped entirely.
                sbQuerResult.Append("                        runmain.EmpIDAs + ' - ' + pers.FullName AS OnBehalfName , ");
                sbQuerResult.Append("                        ( SELECT TOP ( 1 ) ");
                sbQuerResult.Append("                                    deftask.TaskName ");
                sbQuerResult.Append("                          FROM      PCMWFDEFTASK AS deftask WITH ( NOLOCK ) ");
                sbQuerResult.Append("                          WHERE     deftask.TaskID = runmain.TaskIDLast ");
                sbQuerResult.Append("                                AND deftask.BizFlowID = runmain.BizflowID ");
                sbQuerResult.Append("                                    AND deftask.Active = '1' ) AS TaskName , ");
                sbQuerResult.Append("                        runmain.Description , ");
                sbQuerResult.Append("                        runmain.Subject , ");
                // LastAction, LastActionPIC and LastActionDate all read the run task with the
                // highest Sequence among FlowType '200' and '400'. They describe the same task
                // row.
                sbQuerResult.Append("                        ( SELECT TOP ( 1 ) ");
                sbQuerResult.Append("                                    ( SELECT TaskName ");
                sbQuerResult.Append("                                      FROM      PCMWFDEFTASK ");
                sbQuerResult.Append("                                      WHERE     BizFlowID = a.BizFlowID ");
                sbQuerResult.Append("                                                AND TaskID = a.TaskID ");
                sbQuerResult.Append("                                    ) ");
                sbQuerResult.Append("                          FROM      PCMWFRUNTASK a ");
                sbQuerResult.Append("                          WHERE     RegID = runmain.RegID ");
                sbQuerResult.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                sbQuerResult.Append("                          ORDER BY  a.Sequence DESC ");
                sbQuerResult.Append("                        ) AS LastAction , ");
                sbQuerResult.Append("                        ( SELECT TOP ( 1 ) ");
                sbQuerResult.Append("                                    ExecuteUser ");
                sbQuerResult.Append("                          FROM      PCMWFRUNTASK a ");
                sbQuerResult.Append("                          WHERE     RegID = runmain.RegID ");
                sbQuerResult.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                sbQuerResult.Append("                          ORDER BY  a.Sequence DESC ");
                sbQuerResult.Append("                        ) AS LastActionPIC , ");
                sbQuerResult.Append("                        ( SELECT TOP ( 1 ) ");
                // ExecuteDate is returned whenever it is neither NULL nor empty. InboundDate is used
                // otherwise.
                sbQuerResult.Append("                                    CASE WHEN ( ExecuteDate IS NOT NULL ");
                sbQuerResult.Append("                                                AND ExecuteDate <> '' ");
                sbQuerResult.Append("                                              ) THEN ExecuteDate ");
                sbQuerResult.Append("                                         ELSE InboundDate ");
                sbQuerResult.Append("                                    END ");
                sbQuerResult.Append("                          FROM      PCMWFRUNTASK a ");
                sbQuerResult.Append("                          WHERE     RegID = runmain.RegID ");
                sbQuerResult.Append("                                    AND a.FlowType IN ( '200', '400' ) ");
                sbQuerResult.Append("                          ORDER BY  a.Sequence DESC ");
                sbQuerResult.Append("                        ) AS LastActionDate , ");
                // StartDate and EndDate are both the first 8 characters of the request's
                // CreateDate, so they are always equal.
                sbQuerResult.Append("                        ( SELECT    SUBSTRING(CreateDate, 1, 8) ");
                sbQuerResult.Append("                          FROM      PCMWFRUNMAIN ");
                sbQuerResult.Append("                          WHERE     RegID = runmain.RegID ");
                sbQuerResult.Append("                        ) AS StartDate , ");
                sbQuerResult.Append("                        ( SELECT    SUBSTRING(CreateDate, 1, 8) ");
                sbQuerResult.Append("                          FROM      PCMWFRUNMAIN ");
                sbQuerResult.Append("                          WHERE     RegID = runmain.RegID ");
                sbQuerResult.Append("                        ) AS EndDate ");
                sbQuerResult.Append("              FROM      PCMWFRUNMAIN AS runmain WITH ( NOLOCK ) , ");
                sbQuerResult.Append("                        PHRPA0001 AS pers WITH ( NOLOCK ) , ");
                sbQuerResult.Append("                        PCMWFRUNBIZDATA AS runbizdata WITH ( NOLOCK ) , ");
                sbQuerResult.Append("                        PCMWFDEFBIZPROC AS defproc WITH ( NOLOCK ) ");
                // Requests are kept only when their business data points to an active process
                // definition.
                sbQuerResult.Append("              WHERE     runbizdata.RegID = runmain.RegID ");
                sbQuerResult.Append("                        AND defproc.Active = '1' ");
                sbQuerResult.Append("                        AND defproc.BizProcessID = runbizdata.BizProcessID ");
                sbQuerResult.Append("                        AND ( pers.EmployeeID = runmain.EmpIDAs ) ");
                sbQuerResult.AppendFormat("                        AND pers.StartDate <= {0} ", Date);
                sbQuerResult.AppendFormat("                        AND pers.EndDate >= {0} ", Date);

                sbQuerResult.Append(" AND ");
                var sWhere = "";
                // Each ID is quoted and quote-escaped with a leading comma. For example, IDs A1
                // and B2 build ",'A1','B2'".
                foreach (var item in lstReqID)
                {
                    sWhere = sWhere + ",'" + (item ?? string.Empty).Replace("'", "''") + "'";
                }
                // Dropping the first character removes the leading comma, giving "'A1','B2'". The
                // earlier Count check guarantees at least one ID, so the string is never empty
                // here.
                sWhere = sWhere.Substring(1, sWhere.Length - 1);

                sbQuerResult.AppendFormat(" runmain.RegID IN ( {0} ) ", sWhere);

                // Closing the derived table must come before the filter, which is appended to the
                // outer SELECT.
                sbQuerResult.Append(" ) AS Tbl ");

                #endregion

                #region Filter Where Clause

                // The filter text is what is left of the original parameter string after the Token
                // and ResultType pieces were removed.
                List<WhereClause> wc = new List<WhereClause>();
                wc = DictionaryData.Instance.GetWhereClauseByString(filterParams);

                DbParameter[] whereClauseParameters = new DbParameter[0];
                DbParameter[] outputParameters = new DbParameter[0];
                // whereClauseParameters is filled by reference here. It is passed to the execution
                // call even when no filter text is appended.
                var sFilter = db.ConstructSQLQueryWhereClause(wc, ref whereClauseParameters);
                // The generated filter is appended only when at least one where clause was parsed.
                if (wc.Count > 0)
                {
                    sbQuerResult.Append(sFilter);
                }

                #endregion

                // The sort runs on the outer select, so RegID refers to the column exposed by Tbl.
                sbQuerResult.Append(" ORDER BY RegID DESC ");

                // This query goes through dbAccess, built from the configuration section. The
                // lookups and the ID query went through db from DatabaseFactory.
                result = dbAccess.ExecuteToDictionary(whereClauseParameters, ref outputParameters, sbQuerResult.ToString(), ref strErrMsg);
            }

            return result;
        }
    }
}
