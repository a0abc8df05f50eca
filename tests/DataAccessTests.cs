/*
 * Exercises the IDatabase from DatabaseFactory.Create: reads filtered by WhereClause lists parsed
 * from Field[Op]Value strings, the SQL text and parameters built from those clauses, updates and
 * deletes limited to matching rows, saving through SolreraDataTable, and how a failing query is
 * reported.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;
using Xunit;

namespace BackEnd.Tests
{
    public class DataAccessTests : DatabaseTest
    {
        private readonly IDatabase db = DatabaseFactory.Create();

        /// <summary>
        /// Returns one column of the filtered rows as sorted strings, so assertions do not depend
        /// on the order the database returns rows in.
        /// </summary>
        private List<string> Rows(string table, string filter, string column)
        {
            return db.GetData(table, DictionaryData.Instance.GetWhereClauseByString(filter))
                .Select(r => r[column].ToString()).OrderBy(v => v).ToList();
        }

        /// <summary>
        /// Entries are comma separated and empty ones are skipped, as the case with leading,
        /// doubled and trailing commas shows; an empty value matches an empty column, and an empty
        /// filter returns every row.
        /// </summary>
        [Theory]
        [InlineData("EmployeeID[Eq]00000001", "00000001/19000101")]
        [InlineData("EmployeeID[Ne]00000001", "00000002/20000101,00000002/20110101")]
        [InlineData("StartDate[Le]20000101", "00000001/19000101,00000002/20000101")]
        [InlineData("StartDate[Ge]20000101", "00000002/20000101,00000002/20110101")]
        [InlineData(",EmployeeID[Eq]00000002,,StartDate[Ge]20050101,", "00000002/20110101")]
        [InlineData("Position[Eq]", "00000002/20000101")]
        [InlineData("", "00000001/19000101,00000002/20000101,00000002/20110101")]
        public void GetData_applies_each_filter_entry_as_a_where_clause(string filter, string expected)
        {
            // Only IDs starting with seven zeros are kept, so rows that other data scripts add to
            // PHRPA0002 do not change the result.
            var rows = db.GetData("PHRPA0002", DictionaryData.Instance.GetWhereClauseByString(filter))
                .Where(r => r["EmployeeID"].ToString().StartsWith("0000000"))
                .Select(r => r["EmployeeID"] + "/" + r["StartDate"]).OrderBy(v => v);

            Assert.Equal(expected, string.Join(",", rows));
        }

        [Fact]
        public void Where_clause_text_names_each_field_with_a_parameter()
        {
            DbParameter[] parameters = new DbParameter[0];

            // Parameters are numbered in clause order, so the four entries become @p0 to @p3
            // joined by AND, with Eq, Ne, Le and Ge mapped to =, <>, <= and >=.
            string where = db.ConstructSQLQueryWhereClause(DictionaryData.Instance.GetWhereClauseByString("A[Eq]1,B[Ne]2,C[Le]3,D[Ge]4"), ref parameters);

            Assert.Equal(" WHERE A = @p0 AND B <> @p1 AND C <= @p2 AND D >= @p3", where);
            Assert.Equal(new object[] { "1", "2", "3", "4" }, parameters.Select(p => p.Value));
            // An empty clause list yields no WHERE keyword at all.
            Assert.Equal("", db.ConstructSQLQueryWhereClause(new List<WhereClause>(), ref parameters));
        }

        [Fact]
        public void UpdateData_and_DeleteData_touch_only_the_rows_named()
        {
            // Both key fields are named, so only one of the employee's two records is updated and
            // then deleted.
            var startDate = DictionaryData.Instance.GetWhereClauseByString("EmployeeID[Eq]00000002,StartDate[Eq]20110101");
            db.UpdateData("PHRPA0002", new List<SolreraDataField> { new SolreraDataField { FieldName = "Position", FieldDataType = DataType.String, DataValue = "P09" } }, startDate);
            Assert.Equal(new[] { "", "P01", "P09" }, Rows("PHRPA0002", "EmployeeID[Le]00000002", "Position"));

            db.DeleteData("PHRPA0002", startDate);
            Assert.Equal(new[] { "", "P01" }, Rows("PHRPA0002", "EmployeeID[Le]00000002", "Position"));
        }

        [Fact]
        public void SolreraDataTable_saves_a_row_by_its_key_fields()
        {
            // Save relies on FieldStructure from GetTableStructure to find the key fields that
            // locate the changed row; only the row fetched by CompanyID gets the new description.
            SolreraDataTable table = new SolreraDataTable(db, "PCMEPCOMPID");
            table.FieldStructure = db.GetTableStructure("PCMEPCOMPID").ToList();
            var row = db.GetData("PCMEPCOMPID", DictionaryData.Instance.GetWhereClauseByString("CompanyID[Eq]C0A")).First();
            row["CompanyDescription"] = "Renamed";
            table.UpdateDataRows = new List<Dictionary<string, object>> { row };

            table.Save();

            Assert.Equal(new[] { "Other company", "Renamed" }, Rows("PCMEPCOMPID", "CompanyID[Le]C0B", "CompanyDescription"));
        }

        [Fact]
        public void A_database_error_comes_back_as_the_message_with_no_rows()
        {
            string message = "";

            // A bad table name gives no rows and puts the database's error text into the ref
            // message instead of throwing.
            var rows = db.GetDataDictionaryByQuery("SELECT * FROM NOSUCHTABLE", ref message);

            Assert.Empty(rows);
            Assert.Contains("NOSUCHTABLE", message);
        }
    }
}
