/*
 * Composes T-SQL from table and field names written as text, with values carried as named
 * parameters: WHERE values are numbered @p0 onward and UpdateData's SET values @u0 onward, so both
 * can share one command. Every query method ends in Execute, which opens a new connection per call
 * and buffers all rows before closing it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// Runs T-SQL through the ADO.NET provider that the host registered for the database type.
    /// Every value this class puts into SQL itself travels as a parameter.
    /// </summary>
    public class DbAccess : IDatabase
    {
        private readonly string databaseType;
        private readonly string connectionString;

        public DbAccess(string databaseType, string server, string database, string user, string password)
        {
            this.databaseType = databaseType;
            connectionString = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}",
                server, database, user, password);
        }

        /// <summary>
        /// Only DbException is caught, and its text goes to message; an empty list then means no
        /// rows or a failure unless message is checked. Other exceptions, such as an unregistered
        /// provider, propagate.
        /// </summary>
        public List<Dictionary<string, object>> ExecuteToDictionary(DbParameter[] parameters, ref DbParameter[] outputParameters, string sql, ref string message)
        {
            try
            {
                return Execute(sql, parameters);
            }
            catch (DbException ex)
            {
                message = ex.Message;
                return new List<Dictionary<string, object>>();
            }
        }

        /// <summary>
        /// Runs the SQL as given, with no parameters; message stays as it was passed in when the
        /// query succeeds.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> GetDataDictionaryByQuery(string sql, ref string message)
        {
            DbParameter[] output = new DbParameter[0];
            return ExecuteToDictionary(new DbParameter[0], ref output, sql, ref message);
        }

        public IEnumerable<Dictionary<string, object>> GetData(string table, List<WhereClause> where)
        {
            DbParameter[] parameters = new DbParameter[0];
            // table goes into the SQL text unchanged, so it must be a plain table name; an empty
            // condition list adds no WHERE and returns the whole table.
            string sql = "SELECT * FROM " + table + ConstructSQLQueryWhereClause(where, ref parameters);
            return Execute(sql, parameters);
        }

        public string ConstructSQLQueryWhereClause(List<WhereClause> where, ref DbParameter[] parameters)
        {
            // The caller's array is replaced by one sized to the conditions and filled from @p0
            // onward in list order.
            parameters = new DbParameter[where.Count];
            return WhereClauseText(where, parameters);
        }

        public void DeleteData(string table, List<WhereClause> where)
        {
            DbParameter[] parameters = new DbParameter[0];
            Execute("DELETE FROM " + table + ConstructSQLQueryWhereClause(where, ref parameters), parameters);
        }

        public void UpdateData(string table, List<SolreraDataField> fields, List<WhereClause> where)
        {
            // SET values take the first slots and WHERE values follow: 2 fields and 1 condition
            // give UPDATE T SET a = @u0, b = @u1 WHERE k = @p0, with the parameters in that order.
            DbParameter[] parameters = new DbParameter[fields.Count + where.Count];
            StringBuilder sql = new StringBuilder("UPDATE " + table + " SET ");
            for (int i = 0; i < fields.Count; i++)
            {
                string name = "@u" + i;
                sql.Append(i == 0 ? "" : ", ").Append(fields[i].FieldName).Append(" = ").Append(name);
                parameters[i] = new DbParameter { Name = name, Value = FieldValue(fields[i]) };
            }
            DbParameter[] whereParameters = new DbParameter[where.Count];
            // WhereClauseText fills its own array from index 0, hence the copy at offset
            // fields.Count.
            sql.Append(WhereClauseText(where, whereParameters));
            whereParameters.CopyTo(parameters, fields.Count);
            Execute(sql.ToString(), parameters);
        }

        public IEnumerable<Dictionary<string, object>> GetTableStructure(string table)
        {
            return GetData("SDATATABLEFIELD", new List<WhereClause>
            {
                new WhereClause { FieldName = "TableName", Operator = WhereClauseOperator.EqualTo, TargetValue = table }
            });
        }

        private static string WhereClauseText(List<WhereClause> where, DbParameter[] parameters)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < where.Count; i++)
            {
                string name = "@p" + i;
                // Conditions are joined with AND only; the field name is written verbatim and the
                // value travels in the parameter.
                text.Append(i == 0 ? " WHERE " : " AND ").Append(where[i].FieldName)
                    .Append(OperatorText(where[i].Operator)).Append(name);
                parameters[i] = new DbParameter { Name = name, Value = where[i].TargetValue };
            }
            return text.ToString();
        }

        /// <summary>
        /// EqualTo and its aliases share one value, so they reach the default case and become =.
        /// </summary>
        private static string OperatorText(WhereClauseOperator op)
        {
            switch (op)
            {
                case WhereClauseOperator.OP_NOT_EQUAL: return " <> ";
                case WhereClauseOperator.LessThanOrEqualTo: return " <= ";
                case WhereClauseOperator.GreaterThanOrEqualTo: return " >= ";
                default: return " = ";
            }
        }

        /// <summary>
        /// Null and DBNull become DBNull.Value; Double fields use the invariant culture, so the
        /// text "1.5" gives 1.5 under any host locale and unparsable text throws FormatException.
        /// </summary>
        private static object FieldValue(SolreraDataField field)
        {
            if (field.DataValue == null || field.DataValue is DBNull)
                return DBNull.Value;
            if (field.FieldDataType == DataType.Double)
                return Convert.ToDouble(field.DataValue, CultureInfo.InvariantCulture);
            return Convert.ToString(field.DataValue, CultureInfo.InvariantCulture);
        }

        private List<Dictionary<string, object>> Execute(string sql, DbParameter[] parameters)
        {
            // GetFactory throws ArgumentException when no provider is registered under
            // databaseType.
            DbProviderFactory factory = DbProviderFactories.GetFactory(databaseType);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    // Null entries are skipped; a null Value is sent as DBNull, so an EqualTo
                    // condition on null matches no row, because NULL = NULL is not true in SQL.
                    foreach (DbParameter parameter in parameters.Where(p => p != null))
                    {
                        System.Data.Common.DbParameter dbParameter = command.CreateParameter();
                        dbParameter.ParameterName = parameter.Name;
                        dbParameter.Value = parameter.Value ?? DBNull.Value;
                        command.Parameters.Add(dbParameter);
                    }
                    List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
                    // Every statement, UPDATE and DELETE included, runs through ExecuteReader, and
                    // only the first result set is read.
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // Names match ignoring case and the first of any duplicate names
                                // wins: for SELECT a.ID, b.ID the row keeps only a.ID's value.
                                if (!row.ContainsKey(reader.GetName(i)))
                                    row.Add(reader.GetName(i), reader.GetValue(i));
                            }
                            rows.Add(row);
                        }
                    }
                    return rows;
                }
            }
        }
    }
}
