// Part of the SQL Server stand-in: carries out one T-SQL batch on SQLite. ScriptDom parses the batch;
// variables, table variables, IF/ELSE, SELECT @v = ..., EXEC and CREATE PROCEDURE are run here, and every
// other statement is rewritten into SQLite's dialect (no NOLOCK hints or dbo., TOP as LIMIT, + through
// sv_add, fnUtilSplit through json_each) and run by SQLite, which computes every result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace StandIns
{
    public sealed class TSqlRunner
    {
        private static int tableCounter;
        private static readonly SqlDataTypeOption[] TextTypes = { SqlDataTypeOption.Char, SqlDataTypeOption.VarChar, SqlDataTypeOption.NChar,
            SqlDataTypeOption.NVarChar, SqlDataTypeOption.Text, SqlDataTypeOption.NText };

        private readonly SqliteConnection connection;
        private readonly Dictionary<string, Variable> variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> tableVariables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private IList<TSqlParserToken> tokens;

        public List<ResultSet> Results { get; private set; }
        public int RecordsAffected { get; private set; }

        public TSqlRunner(SqliteConnection connection)
        {
            this.connection = connection;
            Results = new List<ResultSet>();
        }

        private sealed class Variable
        {
            public object Value = DBNull.Value;
            public bool IsText;
            public int Length = -1;
        }

        public void RunBatch(string sql, Dictionary<string, object> parameters)
        {
            foreach (KeyValuePair<string, object> parameter in parameters)
                variables[parameter.Key] = new Variable { Value = parameter.Value ?? DBNull.Value, IsText = parameter.Value is string };
            TSqlScript script = Parse(sql);
            tokens = script.ScriptTokenStream;
            try
            {
                foreach (TSqlBatch batch in script.Batches)
                    foreach (TSqlStatement statement in batch.Statements)
                        Run(statement);
            }
            finally
            {
                DropTableVariables();
            }
        }

        private void DropTableVariables()
        {
            foreach (string table in tableVariables.Values)
                NonQuery("DROP TABLE temp." + table);
        }

        private static TSqlScript Parse(string sql)
        {
            IList<ParseError> errors;
            TSqlFragment fragment = new TSql170Parser(true).Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new StandInException(string.Join("; ", errors.Select(e => "Line " + e.Line + ": " + e.Message)));
            return (TSqlScript)fragment;
        }

        private void Run(TSqlStatement statement)
        {
            // Function definitions are skipped, so no function is created. SET, WHILE and other
            // statements not matched below reach SQLite as rewritten text, and SQLite has no such
            // statements, where SQL Server runs them.
            if (statement is DeclareVariableStatement)
            {
                foreach (DeclareVariableElement element in ((DeclareVariableStatement)statement).Declarations)
                    Declare(element.VariableName.Value, element.DataType, element.Value == null ? DBNull.Value : Evaluate(element.Value));
            }
            else if (statement is DeclareTableVariableStatement)
            {
                DeclareTableVariableBody body = ((DeclareTableVariableStatement)statement).Body;
                string name = "tv_" + body.VariableName.Value.TrimStart('@') + "_" + Interlocked.Increment(ref tableCounter);
                string columns = string.Join(", ", body.Definition.ColumnDefinitions.Select(c => new Translator(this, c).Sql));
                NonQuery("CREATE TEMP TABLE " + name + " (" + columns + ")");
                tableVariables[body.VariableName.Value.TrimStart('@')] = name;
            }
            else if (statement is IfStatement)
            {
                IfStatement ifStatement = (IfStatement)statement;
                if (Truth(ifStatement.Predicate))
                    Run(ifStatement.ThenStatement);
                else if (ifStatement.ElseStatement != null)
                    Run(ifStatement.ElseStatement);
            }
            else if (statement is BeginEndBlockStatement)
            {
                foreach (TSqlStatement inner in ((BeginEndBlockStatement)statement).StatementList.Statements)
                    Run(inner);
            }
            else if (statement is ExecuteStatement)
                Execute((ExecuteStatement)statement);
            else if (statement is CreateProcedureStatement)
                StoreProcedure((CreateProcedureStatement)statement);
            else if (statement is CreateFunctionStatement)
                return;
            else if (statement is SelectStatement && ((SelectStatement)statement).QueryExpression is QuerySpecification
                && ((QuerySpecification)((SelectStatement)statement).QueryExpression).SelectElements.Any(e => e is SelectSetVariable))
                Assign((QuerySpecification)((SelectStatement)statement).QueryExpression);
            else
                Query(new Translator(this, statement), statement is SelectStatement);
        }

        private void Declare(string name, DataTypeReference type, object value)
        {
            SqlDataTypeReference sqlType = type as SqlDataTypeReference;
            Variable variable = new Variable();
            if (sqlType != null && TextTypes.Contains(sqlType.SqlDataTypeOption))
            {
                variable.IsText = true;
                variable.Length = sqlType.Parameters.Count == 0 ? 1 : sqlType.Parameters[0] is MaxLiteral ? -1 : int.Parse(sqlType.Parameters[0].Value);
            }
            variables[name.TrimStart('@')] = variable;
            SetValue(variable, value);
        }

        private static void SetValue(Variable variable, object value)
        {
            // Only text variables are converted; a value for a variable of any other declared type
            // is stored as it comes, where SQL Server converts it to that type.
            if (variable.IsText && !(value is DBNull))
            {
                string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                value = variable.Length >= 0 && text.Length > variable.Length ? text.Substring(0, variable.Length) : text;
            }
            variable.Value = value;
        }

        private object Evaluate(ScalarExpression expression)
        {
            Translator translator = new Translator(this, expression);
            ResultSet result = Select("SELECT " + translator.Sql, translator.Used);
            return result.Rows.Count == 0 ? DBNull.Value : result.Rows[0][0];
        }

        private bool Truth(BooleanExpression predicate)
        {
            Translator translator = new Translator(this, predicate);
            return Convert.ToInt32(Select("SELECT CASE WHEN " + translator.Sql + " THEN 1 ELSE 0 END", translator.Used).Rows[0][0]) == 1;
        }

        private void Assign(QuerySpecification query)
        {
            List<SelectSetVariable> targets = query.SelectElements.OfType<SelectSetVariable>().ToList();
            Translator translator = new Translator(this, query, t =>
            {
                foreach (SelectSetVariable target in targets)
                    t.Replace(target.FirstTokenIndex, target.LastTokenIndex, () => t.Emit(target.Expression));
            });
            ResultSet result = Select(translator.Sql, translator.Used);
            if (result.Rows.Count == 0)
                return;
            for (int i = 0; i < targets.Count; i++)
                SetValue(Lookup(targets[i].Variable.Name), result.Rows[result.Rows.Count - 1][i]);
        }

        private void Execute(ExecuteStatement statement)
        {
            // Only a named procedure can be run; EXEC of a string fails this cast, unlike SQL
            // Server, which runs it as dynamic SQL.
            ExecutableProcedureReference procedure = (ExecutableProcedureReference)statement.ExecuteSpecification.ExecutableEntity;
            string name = procedure.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
            EnsureProcedureTable();
            object script;
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT Script FROM __standin_procedures WHERE Name = @name";
                command.Parameters.AddWithValue("@name", name);
                script = command.ExecuteScalar();
            }
            if (script == null)
                throw new StandInException("Could not find stored procedure '" + name + "'.");
            TSqlScript parsed = Parse((string)script);
            ProcedureStatementBody body = (ProcedureStatementBody)parsed.Batches[0].Statements[0];
            TSqlRunner inner = new TSqlRunner(connection) { Results = Results, tokens = parsed.ScriptTokenStream };
            foreach (ProcedureParameter declared in body.Parameters)
            {
                ExecuteParameter given = procedure.Parameters.FirstOrDefault(p => p.Variable != null
                    && string.Equals(p.Variable.Name, declared.VariableName.Value, StringComparison.OrdinalIgnoreCase));
                // Arguments are matched by name only: positional arguments and declared defaults
                // are ignored, a missing argument becomes NULL, and OUTPUT values and a return
                // status are not passed back. SQL Server matches by position, uses defaults and
                // reports an argument that has none.
                object value = given != null ? Evaluate(given.ParameterValue) : DBNull.Value;
                inner.Declare(declared.VariableName.Value, declared.DataType, value);
            }
            try
            {
                foreach (TSqlStatement inside in body.StatementList.Statements)
                    inner.Run(inside);
            }
            finally
            {
                inner.DropTableVariables();
            }
            RecordsAffected += inner.RecordsAffected;
        }

        private void StoreProcedure(CreateProcedureStatement statement)
        {
            EnsureProcedureTable();
            StringBuilder script = new StringBuilder();
            for (int i = statement.FirstTokenIndex; i <= statement.LastTokenIndex; i++)
                script.Append(tokens[i].Text);
            using (SqliteCommand command = connection.CreateCommand())
            {
                // A second CREATE PROCEDURE of the same name silently replaces the first, where
                // SQL Server reports that the object already exists.
                command.CommandText = "INSERT OR REPLACE INTO __standin_procedures (Name, Script) VALUES (@name, @script)";
                command.Parameters.AddWithValue("@name", statement.ProcedureReference.Name.BaseIdentifier.Value);
                command.Parameters.AddWithValue("@script", script.ToString());
                command.ExecuteNonQuery();
            }
        }

        private void EnsureProcedureTable()
        {
            NonQuery("CREATE TABLE IF NOT EXISTS __standin_procedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Script TEXT)");
        }

        private Variable Lookup(string name)
        {
            Variable variable;
            if (!variables.TryGetValue(name.TrimStart('@'), out variable))
                throw new StandInException("Must declare the scalar variable \"@" + name.TrimStart('@') + "\".");
            return variable;
        }

        private bool HasColumn(string table, string column, string typePattern = "%")
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM pragma_table_info(@table) WHERE name = @column COLLATE NOCASE AND type LIKE @type";
                command.Parameters.AddWithValue("@table", table);
                command.Parameters.AddWithValue("@column", column);
                command.Parameters.AddWithValue("@type", typePattern);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        private void NonQuery(string sql)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private void Query(Translator translator, bool returnsRows)
        {
            ResultSet result = Select(translator.Sql, translator.Used);
            if (returnsRows)
                Results.Add(result);
        }

        private ResultSet Select(string sql, IEnumerable<string> used)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (string name in used)
                    command.Parameters.AddWithValue("@" + name, Lookup(name).Value);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    ResultSet result = new ResultSet { Names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray() };
                    while (reader.Read())
                        result.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => Value(reader, i)).ToArray());
                    if (reader.RecordsAffected > 0)
                        RecordsAffected += reader.RecordsAffected;
                    return result;
                }
            }
        }

        /// <summary>A value as SQL Server's client would type it: by the column's declared type.</summary>
        private static object Value(SqliteDataReader reader, int i)
        {
            object value = reader.GetValue(i);
            if (value is DBNull)
                return value;
            string type = reader.GetDataTypeName(i).ToUpperInvariant();
            if (type.Contains("CHAR") || type.Contains("TEXT"))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            // A column declared REAL comes back as decimal, where SQL Server's real and float give
            // float and double.
            if (type.Contains("DEC") || type.Contains("REAL"))
                return value is string ? value : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            // Whole numbers that fit in int come back as int even from a BIGINT column, where
            // SqlClient gives long.
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
                return (int)(long)value;
            return value;
        }

        public static void RegisterFunctions(SqliteConnection connection)
        {
            connection.CreateFunction<object, object, object>("sv_add", Add);
            // A negative length gives empty text here, where SQL Server's LEFT raises an error.
            connection.CreateFunction<object, object, object>("left", (s, n) => IsNull(s) || IsNull(n) ? null
                : new string(Convert.ToString(s, CultureInfo.InvariantCulture).Take(Convert.ToInt32(n)).ToArray()));
            // GETDATE gives local time as text rather than a datetime value.
            connection.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            // NEWID gives upper-case text rather than a uniqueidentifier value.
            connection.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            connection.CreateFunction<string, object, object, object>("datediff", DateDiff);
            connection.CreateFunction<object, string, object>("fn_formatdatetime", (date, format) => IsNull(date) ? null
                : Regex.Replace(format, "yyyy|mm|dd", m => ToDate(date).ToString(m.Value.ToLowerInvariant() == "mm" ? "MM" : m.Value.ToLowerInvariant(), CultureInfo.InvariantCulture), RegexOptions.IgnoreCase));
            connection.CreateFunction<object, string, string>("sv_split", (list, delimiter) => JsonSerializer.Serialize(IsNull(list) ? new string[0]
                : Convert.ToString(list, CultureInfo.InvariantCulture).Split(new[] { delimiter }, StringSplitOptions.None).Select(s => s.Trim()).ToArray()));
        }

        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>SQL Server's + : text beside text is joined, anything beside a number is added.</summary>
        private static object Add(object a, object b)
        {
            if (IsNull(a) || IsNull(b))
                return null;
            double x, y;
            if (a is string || b is string)
            {
                // Text that is not a number beside a number is joined here, where SQL Server fails
                // converting it to a number.
                if ((a is string && b is string) || !double.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !double.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
                return x + y;
            }
            if (a is long && b is long)
                return (long)a + (long)b;
            return Convert.ToDouble(a, CultureInfo.InvariantCulture) + Convert.ToDouble(b, CultureInfo.InvariantCulture);
        }

        /// <summary>DATEDIFF in years (yy), the one part the project uses.</summary>
        private static object DateDiff(string part, object start, object end)
        {
            if (IsNull(start) || IsNull(end))
                return null;
            // The part argument is ignored, so any part gives the difference of calendar years,
            // where SQL Server counts boundaries of the named part.
            return ToDate(end).Year - ToDate(start).Year;
        }

        private static DateTime ToDate(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            DateTime date;
            if (DateTime.TryParseExact(text, new[] { "yyyyMMdd", "yyyyMMddHHmmss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Rewrites one statement or expression into SQLite's dialect.</summary>
        private sealed class Translator : TSqlFragmentVisitor
        {
            private sealed class Replacement
            {
                public int First;
                public int Last;
                public Func<string> Text;
                public bool Active;
            }

            private readonly TSqlRunner runner;
            private readonly List<Replacement> replacements = new List<Replacement>();

            public readonly HashSet<string> Used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly string Sql;

            public Translator(TSqlRunner runner, TSqlFragment fragment, Action<Translator> extra = null)
            {
                this.runner = runner;
                fragment.Accept(this);
                if (extra != null)
                    extra(this);
                Sql = Emit(fragment);
            }

            public void Replace(int first, int last, Func<string> text)
            {
                replacements.Add(new Replacement { First = first, Last = last, Text = text });
            }

            private void Replace(TSqlFragment fragment, Func<string> text)
            {
                Replace(fragment.FirstTokenIndex, fragment.LastTokenIndex, text);
            }

            public string Emit(TSqlFragment fragment)
            {
                return Emit(fragment.FirstTokenIndex, fragment.LastTokenIndex);
            }

            private string Emit(int first, int last)
            {
                IList<TSqlParserToken> tokens = runner.tokens;
                StringBuilder sql = new StringBuilder();
                for (int i = first; i <= last; i++)
                {
                    Replacement replacement = replacements.Where(r => r.First == i && r.Last <= last && !r.Active)
                        .OrderByDescending(r => r.Last).FirstOrDefault();
                    if (replacement != null)
                    {
                        replacement.Active = true;
                        sql.Append(' ').Append(replacement.Text()).Append(' ');
                        replacement.Active = false;
                        i = replacement.Last;
                        continue;
                    }
                    TSqlParserToken token = tokens[i];
                    int next = NextToken(i, last);
                    if (token.TokenType == TSqlTokenType.Variable)
                    {
                        string name = token.Text.Substring(1);
                        string table;
                        if (runner.tableVariables.TryGetValue(name, out table))
                            sql.Append(table);
                        else
                        {
                            Used.Add(name);
                            sql.Append('@').Append(name);
                        }
                    }
                    else if (next >= 0 && tokens[next].TokenType == TSqlTokenType.Dot
                        && (token.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) || token.Text.Equals("[dbo]", StringComparison.OrdinalIgnoreCase)))
                        i = next;
                    else if (token.TokenType == TSqlTokenType.With && next >= 0 && tokens[next].TokenType == TSqlTokenType.LeftParenthesis
                        && NextToken(next, last) >= 0 && tokens[NextToken(next, last)].Text.Equals("NOLOCK", StringComparison.OrdinalIgnoreCase))
                        i = NextToken(NextToken(next, last), last);
                    else
                        sql.Append(token.Text);
                }
                return sql.ToString();
            }

            private int NextToken(int i, int last)
            {
                for (int j = i + 1; j <= last; j++)
                {
                    TSqlTokenType type = runner.tokens[j].TokenType;
                    if (type != TSqlTokenType.WhiteSpace && type != TSqlTokenType.SingleLineComment && type != TSqlTokenType.MultilineComment)
                        return j;
                }
                return -1;
            }

            public override void Visit(QuerySpecification node)
            {
                TopRowFilter top = node.TopRowFilter;
                if (top != null)
                    Replace(node, () => Emit(node.FirstTokenIndex, top.FirstTokenIndex - 1) + Emit(top.LastTokenIndex + 1, node.LastTokenIndex)
                        + " LIMIT " + Emit(top.Expression));
                if (node.OrderByClause != null)
                    OrderBySelectedColumns(node);
                if (node.FromClause != null)
                    DecimalAggregates(node);
            }

            /// <summary>
            /// A selected SUM of a DECIMAL column is DECIMAL, as on SQL Server; SQLite gives an
            /// integer when the values are whole.
            /// </summary>
            private void DecimalAggregates(QuerySpecification node)
            {
                List<NamedTableReference> scope = new List<NamedTableReference>();
                foreach (TableReference table in node.FromClause.TableReferences)
                    Collect(table, scope);
                foreach (SelectScalarExpression element in node.SelectElements.OfType<SelectScalarExpression>())
                {
                    FunctionCall call = element.Expression as FunctionCall;
                    // Only a SUM of a bare column is handled; a SUM over an expression is left as
                    // SQLite computes it.
                    if (call == null || call.Parameters.Count != 1 || !(call.Parameters[0] is ColumnReferenceExpression)
                        || !call.FunctionName.Value.Equals("SUM", StringComparison.OrdinalIgnoreCase))
                        continue;
                    IList<Identifier> parts = ((ColumnReferenceExpression)call.Parameters[0]).MultiPartIdentifier.Identifiers;
                    if (scope.Any(t => (parts.Count == 1 || parts[parts.Count - 2].Value.Equals((t.Alias ?? t.SchemaObject.BaseIdentifier).Value, StringComparison.OrdinalIgnoreCase))
                        && runner.HasColumn(t.SchemaObject.BaseIdentifier.Value, parts.Last().Value, "DEC%")))
                        Replace(call, () => "CAST(" + Emit(call) + " AS REAL)");
                }
            }

            /// <summary>
            /// An unqualified ORDER BY name that a selected column such as m42.EmployeeID carries binds to that column,
            /// as on SQL Server; SQLite would look through every table of the FROM clause.
            /// </summary>
            private void OrderBySelectedColumns(QuerySpecification node)
            {
                foreach (ExpressionWithSortOrder sort in node.OrderByClause.OrderByElements)
                {
                    ColumnReferenceExpression column = sort.Expression as ColumnReferenceExpression;
                    if (column == null || column.ColumnType != ColumnType.Regular || column.MultiPartIdentifier.Count != 1)
                        continue;
                    string name = column.MultiPartIdentifier.Identifiers[0].Value;
                    List<ColumnReferenceExpression> selected = node.SelectElements.OfType<SelectScalarExpression>()
                        .Where(e => e.ColumnName == null && e.Expression is ColumnReferenceExpression)
                        .Select(e => (ColumnReferenceExpression)e.Expression)
                        .Where(c => c.MultiPartIdentifier.Count > 1 && c.MultiPartIdentifier.Identifiers.Last().Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                        .ToList();
                    if (selected.Count == 1)
                        Replace(column, () => Emit(selected[0]));
                }
            }

            public override void Visit(InsertSpecification node)
            {
                int next = NextToken(node.FirstTokenIndex, node.LastTokenIndex);
                if (runner.tokens[node.FirstTokenIndex].TokenType == TSqlTokenType.Insert && runner.tokens[next].TokenType != TSqlTokenType.Into)
                    Replace(node.FirstTokenIndex, node.FirstTokenIndex, () => "INSERT INTO");
            }

            public override void Visit(BinaryExpression node)
            {
                if (node.BinaryExpressionType == BinaryExpressionType.Add)
                    Replace(node, () => "sv_add(" + Emit(node.FirstExpression) + ", " + Emit(node.SecondExpression) + ")");
            }

            public override void Visit(FunctionCall node)
            {
                if (node.FunctionName.Value.Equals("DATEDIFF", StringComparison.OrdinalIgnoreCase))
                    Replace(node.Parameters[0], () => "'" + runner.tokens[node.Parameters[0].FirstTokenIndex].Text + "'");
            }

            public override void Visit(SchemaObjectFunctionTableReference node)
            {
                if (node.SchemaObject.BaseIdentifier.Value.Equals("fnUtilSplit", StringComparison.OrdinalIgnoreCase))
                    Replace(node, () => "(SELECT value AS Item FROM json_each(sv_split(" + Emit(node.Parameters[0]) + ", " + Emit(node.Parameters[1]) + ")))"
                        + (node.Alias == null ? "" : " AS " + node.Alias.Value));
            }

            /// <summary>A text variable compared with a number compares as text, as on SQL Server.</summary>
            public override void Visit(BooleanComparisonExpression node)
            {
                Quote(node.FirstExpression, node.SecondExpression);
                Quote(node.SecondExpression, node.FirstExpression);
            }

            private void Quote(ScalarExpression variable, ScalarExpression literal)
            {
                Variable value;
                if (variable is VariableReference && (literal is IntegerLiteral || literal is NumericLiteral)
                    && runner.variables.TryGetValue(((VariableReference)variable).Name.TrimStart('@'), out value) && value.IsText)
                    Replace(literal, () => "'" + ((Literal)literal).Value + "'");
            }

            /// <summary>
            /// An unqualified column in an ON clause belongs to the one table joined so far that has it,
            /// as SQL Server resolves it; SQLite would look through every table of the FROM clause.
            /// </summary>
            public override void Visit(QualifiedJoin node)
            {
                List<NamedTableReference> scope = new List<NamedTableReference>();
                Collect(node, scope);
                foreach (ColumnReferenceExpression column in Columns(node.SearchCondition))
                {
                    string name = column.MultiPartIdentifier.Identifiers[0].Value;
                    List<NamedTableReference> owners = scope.Where(t => runner.HasColumn(t.SchemaObject.BaseIdentifier.Value, name)).ToList();
                    if (owners.Count == 1)
                        Replace(column, () => (owners[0].Alias ?? owners[0].SchemaObject.BaseIdentifier).Value + "." + Emit(column));
                }
            }

            private static void Collect(TableReference table, List<NamedTableReference> scope)
            {
                if (table is NamedTableReference)
                    scope.Add((NamedTableReference)table);
                else if (table is JoinTableReference)
                {
                    Collect(((JoinTableReference)table).FirstTableReference, scope);
                    Collect(((JoinTableReference)table).SecondTableReference, scope);
                }
            }

            private static IEnumerable<ColumnReferenceExpression> Columns(TSqlFragment condition)
            {
                ColumnCollector collector = new ColumnCollector();
                condition.Accept(collector);
                return collector.Columns.Where(c => c.ColumnType == ColumnType.Regular && c.MultiPartIdentifier.Count == 1);
            }

            private sealed class ColumnCollector : TSqlFragmentVisitor
            {
                public readonly List<ColumnReferenceExpression> Columns = new List<ColumnReferenceExpression>();

                public override void Visit(ColumnReferenceExpression node)
                {
                    Columns.Add(node);
                }
            }

            public override void Visit(SqlDataTypeReference node)
            {
                if (node.Parameters.Any(p => p is MaxLiteral))
                    Replace(node, () => node.Name.BaseIdentifier.Value);
            }

            /// <summary>Text columns compare without regard to case, as under SQL Server's default collation.</summary>
            public override void Visit(ColumnDefinition node)
            {
                SqlDataTypeReference type = node.DataType as SqlDataTypeReference;
                if (type != null && TextTypes.Contains(type.SqlDataTypeOption))
                    Replace(node, () => Emit(node) + " COLLATE NOCASE");
            }
        }
    }
}
