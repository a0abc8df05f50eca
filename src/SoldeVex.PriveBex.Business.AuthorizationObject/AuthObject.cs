using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;

namespace SoldeVex.PriveBex.Business.AuthorizationObject
{
    public class AuthObject
    {
        /// <summary>
        /// The employees valid today in the companies granted to the user of the token for the menu, as one row
        /// whose EmployeeID is "'E1', 'E2', " (for an IN list once the last ", " is cut); no row when there is none.
        /// </summary>
        public List<Dictionary<string, object>> ListEmpIDAuth(string menu, string token)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            IDatabase db = DatabaseFactory.Create();
            string today = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            List<string> employees = new List<string>();
            foreach (Dictionary<string, string> company in GetData.Instance.GetStoreAuth("PCMEPCOMPID", "", menu, token))
            {
                List<WhereClause> where = new List<WhereClause>();
                where.Add(new WhereClause { FieldName = "CompanyID", Operator = WhereClauseOperator.EqualTo, TargetValue = company["CompanyID"] });
                where.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LessThanOrEqualTo, TargetValue = today });
                where.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterThanOrEqualTo, TargetValue = today });
                employees.AddRange(db.GetData("PHRPA0002", where).Select(r => r["EmployeeID"].ToString()));
            }
            if (employees.Count == 0)
                return result;

            StringBuilder ids = new StringBuilder();
            foreach (string id in employees.Distinct())
                ids.AppendFormat("'{0}', ", id.Replace("'", "''"));
            Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            row.Add("EmployeeID", ids.ToString());
            result.Add(row);
            return result;
        }
    }
}
