// SQL Server stand-in: an ADO.NET provider that runs this project's T-SQL on SQLite, one database file
// per database ({Data Source}/{Initial Catalog}.db), for the tests and the example. It is not SQL Server:
// it carries out only the T-SQL forms that the back end and db/schema.sql use (see TSqlRunner).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;

namespace StandIns
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }
    }

    public sealed class StandInConnection : DbConnection
    {
        private string connectionString = "";

        internal SqliteConnection Inner { get; private set; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }

        public override string Database
        {
            get { return Setting("Initial Catalog"); }
        }

        public override string DataSource
        {
            get { return Setting("Data Source"); }
        }

        public override string ServerVersion
        {
            // The version is a fixed word here, unlike SqlConnection, which reports the server's
            // version number.
            get { return "stand-in"; }
        }

        public override ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public override void Open()
        {
            Directory.CreateDirectory(DataSource);
            Inner = new SqliteConnection("Data Source=" + Path.Combine(DataSource, Database + ".db") + ";Pooling=False");
            Inner.Open();
            TSqlRunner.RegisterFunctions(Inner);
        }

        public override void Close()
        {
            if (Inner != null)
                Inner.Dispose();
            Inner = null;
        }

        public override void ChangeDatabase(string databaseName)
        {
            // Refused here; SqlConnection switches the open connection to the named database.
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }

        private string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object value;
            return builder.TryGetValue(key, out value) ? Convert.ToString(value) : "";
        }
    }

    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand parameterHolder = new SqliteCommand();

        public override string CommandText { get; set; }
        /// <summary>
        /// The timeout is kept but never applied, and it starts at 0 rather than SqlCommand's 30
        /// seconds.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameterHolder.Parameters; }
        }

        protected override System.Data.Common.DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        /// <summary>
        /// Cancel does nothing here; SqlCommand asks the server to stop the running command.
        /// </summary>
        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            // A batch with no INSERT, UPDATE or DELETE gives 0 here, where SqlCommand gives -1.
            return Run().RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            ResultSetReader reader = Run();
            return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Behavior flags such as CloseConnection are ignored, and the whole batch runs before
            // the reader returns, unlike SqlDataReader, which streams.
            return Run();
        }

        private ResultSetReader Run()
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (SqliteParameter parameter in parameterHolder.Parameters)
                values[parameter.ParameterName.TrimStart('@')] = parameter.Value;
            TSqlRunner runner = new TSqlRunner(((StandInConnection)Connection).Inner);
            runner.RunBatch(CommandText, values);
            return new ResultSetReader(runner.Results, runner.RecordsAffected);
        }
    }

    public sealed class ResultSet
    {
        public string[] Names;
        public List<object[]> Rows = new List<object[]>();
    }

    public sealed class StandInException : DbException
    {
        public StandInException(string message) : base(message)
        {
        }
    }

    /// <summary>The result sets of a batch, in order, as the command's reader.</summary>
    public sealed class ResultSetReader : DbDataReader
    {
        private readonly List<ResultSet> sets;
        private readonly int recordsAffected;
        private int set;
        private int row = -1;

        public ResultSetReader(List<ResultSet> sets, int recordsAffected)
        {
            this.sets = sets;
            this.recordsAffected = recordsAffected;
        }

        private ResultSet Current
        {
            get { return set < sets.Count ? sets[set] : new ResultSet { Names = new string[0] }; }
        }

        public override int FieldCount { get { return Current.Names.Length; } }
        public override bool HasRows { get { return Current.Rows.Count > 0; } }
        public override bool IsClosed { get { return false; } }
        public override int RecordsAffected { get { return recordsAffected; } }
        public override int Depth { get { return 0; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read()
        {
            return ++row < Current.Rows.Count;
        }

        public override bool NextResult()
        {
            set++;
            row = -1;
            return set < sets.Count;
        }

        public override string GetName(int ordinal) { return Current.Names[ordinal]; }
        public override object GetValue(int ordinal) { return Current.Rows[row][ordinal]; }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }
        /// <summary>
        /// These getters convert whatever value is stored, where SqlDataReader throws
        /// InvalidCastException unless the column already has the requested type.
        /// </summary>
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return Guid.Parse(GetString(ordinal)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        /// <summary>
        /// Every column reports object and sql_variant, where SqlDataReader gives the column's real
        /// type.
        /// </summary>
        public override Type GetFieldType(int ordinal) { return typeof(object); }
        public override string GetDataTypeName(int ordinal) { return "sql_variant"; }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override int GetOrdinal(string name)
        {
            // A name that is not found gives -1 here, where SqlDataReader throws
            // IndexOutOfRangeException.
            return Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(Current.Rows[row], values, count);
            return count;
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }
    }
}
