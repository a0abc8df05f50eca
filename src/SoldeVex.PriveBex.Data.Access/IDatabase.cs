/*
 * Data access contract: rows come back as column dictionaries, conditions are given as WhereClause
 * lists, and GetDataDictionaryByQuery runs the given SQL and reports failures through message
 * instead of throwing.
 */
using System.Collections.Generic;

namespace SoldeVex.PriveBex.Data.Access
{
    public interface IDatabase
    {
        IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(string sql, ref string message);
        IEnumerable<Dictionary<string, object>> GetData(string table, List<WhereClause> where);
        string ConstructSQLQueryWhereClause(List<WhereClause> where, ref DbParameter[] parameters);
        void DeleteData(string table, List<WhereClause> where);
        void UpdateData(string table, List<SolreraDataField> fields, List<WhereClause> where);
        IEnumerable<Dictionary<string, object>> GetTableStructure(string table);
    }
}
