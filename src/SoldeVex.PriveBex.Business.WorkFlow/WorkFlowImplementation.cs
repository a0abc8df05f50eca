/*
 * Resolves a user to a workflow login: it looks up the user name in SUSERGENERALDATA through a
 * DbAccess built by DatabaseFactory and copies that row's EmployeeID into the result.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Service.Data.Contract.Workflow;

namespace SoldeVex.PriveBex.Business.WorkFlow
{
    public class WorkFlowImplementation : IWorkFlow
    {
        /// <summary>
        /// The employee of the user (SUSERGENERALDATA); emp_id is empty when the user is unknown or has none.
        /// </summary>
        public WfUserLogin GetUserLogin(UserData user)
        {
            // emp_id starts as "" rather than null, so a null user and an unmatched name both give
            // a login whose emp_id is empty.
            WfUserLogin login = new WfUserLogin { emp_id = "" };
            if (user == null)
                return login;
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "UserName", Operator = WhereClauseOperator.EqualTo, TargetValue = user.UserName });
            // Only the first matching row is used; if several rows share the user name, the
            // database's return order decides which one wins.
            Dictionary<string, object> row = db.GetData("SUSERGENERALDATA", where).FirstOrDefault();
            if (row != null)
                login.emp_id = row["EmployeeID"].ToString();
            return login;
        }
    }
}
