/*
 * Turns a filter string into WhereClause conditions that GetData joins with AND: each
 * comma-separated entry is cut at its first brackets into field, operator and value.
 */
using System;
using System.Collections.Generic;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Data.Element
{
    /// <summary>
    /// Reads a filter of comma-separated Field[Op]Value entries, Op being Eq, Ne, Le or Ge.
    /// </summary>
    public class DictionaryData
    {
        public static readonly DictionaryData Instance = new DictionaryData();

        public List<WhereClause> GetWhereClauseByString(string filter)
        {
            List<WhereClause> result = new List<WhereClause>();
            // A null filter counts as empty, and entries without brackets are skipped, so "" gives
            // no conditions; a value cannot hold a comma, since the split comes first.
            foreach (string entry in (filter ?? "").Split(','))
            {
                int open = entry.IndexOf('[');
                int close = entry.IndexOf(']', open + 1);
                if (open < 0 || close < 0)
                    continue;
                // Only the field name is trimmed: "A[Eq]1, B[ge] 2" gives A = "1" and B >= " 2",
                // and the value keeps its space and stays a string.
                result.Add(new WhereClause
                {
                    FieldName = entry.Substring(0, open).Trim(),
                    Operator = OperatorOf(entry.Substring(open + 1, close - open - 1)),
                    TargetValue = entry.Substring(close + 1)
                });
            }
            return result;
        }

        /// <summary>
        /// Matching ignores case; an unknown or empty operator, as in "A[]1", falls back to
        /// equality.
        /// </summary>
        private static WhereClauseOperator OperatorOf(string op)
        {
            switch (op.ToUpperInvariant())
            {
                case "NE": return WhereClauseOperator.OP_NOT_EQUAL;
                case "LE": return WhereClauseOperator.LessThanOrEqualTo;
                case "GE": return WhereClauseOperator.GreaterThanOrEqualTo;
                default: return WhereClauseOperator.EqualTo;
            }
        }
    }
}
