/*
 * Finds an employee's position on today's date by selecting the PHRPA0002 rows whose StartDate to
 * EndDate range, inclusive at both ends, contains today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Business.WorkFlow
{
    public class WorkFlowInbox
    {
        /// <summary>
        /// The employee's position in the PHRPA0002 record valid today, "" when there is none.
        /// </summary>
        public string GetPositionOfEmp(string employeeId)
        {
            IDatabase db = DatabaseFactory.Create();
            // Dates are compared as eight-digit yyyyMMdd text, so the query relies on StartDate
            // and EndDate being stored in the same form, where text order equals date order.
            string today = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = employeeId });
            where.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LessThanOrEqualTo, TargetValue = today });
            where.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterThanOrEqualTo, TargetValue = today });
            // When several rows cover today, the first one returned is used.
            Dictionary<string, object> row = db.GetData("PHRPA0002", where).FirstOrDefault();
            // Convert.ToString turns a DBNull Position into "", so a matched row with no position
            // gives the same result as no row at all.
            return row == null ? "" : Convert.ToString(row["Position"]);
        }
    }
}
