using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Data.Element
{
    public class GetData
    {
        public static readonly GetData Instance = new GetData();

        /// <summary>
        /// The rows of an authorization store that the user of the token may use in the menu: those whose
        /// value field (SDATATABLEFIELD.ValueField = '1') is a SubCode that PCUSTROLE grants to one of the
        /// user's roles (SUSERROLE) for that menu and table, narrowed by the Field[Op]Value filter.
        /// Each row holds its columns as text plus SubCode and Value1, both the granted code.
        /// </summary>
        public IEnumerable<Dictionary<string, string>> GetStoreAuth(string table, string filter, string menu, string token)
        {
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            UserData user = UserData.GetByToken(token);
            if (user == null)
                return result;
            IDatabase db = DatabaseFactory.Create();
            Dictionary<string, object> valueField = db.GetTableStructure(table).FirstOrDefault(f => Convert.ToString(f["ValueField"]) == "1");
            if (valueField == null)
                return result;
            string fieldName = valueField["FieldName"].ToString();

            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "UserName", Operator = WhereClauseOperator.EqualTo, TargetValue = user.UserName });
            HashSet<string> roles = new HashSet<string>(db.GetData("SUSERROLE", where).Select(r => Convert.ToString(r["RoleId"])));

            where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "Menu", Operator = WhereClauseOperator.EqualTo, TargetValue = menu });
            where.Add(new WhereClause { FieldName = "TableName", Operator = WhereClauseOperator.EqualTo, TargetValue = table });
            HashSet<string> granted = new HashSet<string>(db.GetData("PCUSTROLE", where)
                .Where(g => roles.Contains(Convert.ToString(g["RoleId"])))
                .Select(g => Convert.ToString(g["SubCode"])));

            foreach (Dictionary<string, object> row in db.GetData(table, DictionaryData.Instance.GetWhereClauseByString(filter)))
            {
                string code = Convert.ToString(row[fieldName], CultureInfo.InvariantCulture);
                if (!granted.Contains(code))
                    continue;
                Dictionary<string, string> item = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object> column in row)
                    item[column.Key] = Convert.ToString(column.Value, CultureInfo.InvariantCulture);
                item["SubCode"] = code;
                item["Value1"] = code;
                result.Add(item);
            }
            return result;
        }
    }
}
