/*
 * Save walks UpdateDataRows and, for each row, sorts its columns by FieldStructure into key
 * conditions and new values, then issues one UPDATE per row; both properties must be set before
 * Save is called.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// Rows of one table to save whole: each row's non-key fields are written where its key
    /// fields (KeyField = '1' in the data dictionary) hold the row's values.
    /// </summary>
    public class SolreraDataTable
    {
        private readonly IDatabase db;
        private readonly string tableName;

        public SolreraDataTable(IDatabase db, string tableName)
        {
            this.db = db;
            this.tableName = tableName;
        }

        public List<Dictionary<string, object>> FieldStructure { get; set; }
        public List<Dictionary<string, object>> UpdateDataRows { get; set; }

        /// <summary>
        /// Each FieldStructure entry needs FieldName and KeyField columns; a null property makes
        /// its foreach throw NullReferenceException.
        /// </summary>
        public void Save()
        {
            foreach (Dictionary<string, object> row in UpdateDataRows)
            {
                List<SolreraDataField> fields = new List<SolreraDataField>();
                List<WhereClause> keys = new List<WhereClause>();
                foreach (Dictionary<string, object> field in FieldStructure)
                {
                    string name = field["FieldName"].ToString();
                    // Columns the row lacks are neither updated nor used as keys, and row columns
                    // missing from FieldStructure are ignored.
                    if (!row.ContainsKey(name))
                        continue;
                    // The key test is on the text "1". Every non-key value is sent as
                    // DataType.String, so UpdateData converts it to an invariant-culture string,
                    // and null or DBNull becomes NULL.
                    if (field["KeyField"].ToString() == "1")
                        keys.Add(new WhereClause { FieldName = name, Operator = WhereClauseOperator.EqualTo, TargetValue = row[name] });
                    else
                        fields.Add(new SolreraDataField { FieldName = name, FieldDataType = DataType.String, DataValue = row[name] });
                }
                // A row made only of key columns is skipped.
                if (fields.Any())
                    db.UpdateData(tableName, fields, keys);
            }
        }
    }
}
