/*
 * Calls the travel lookups with comma-separated positional arguments and compares the chosen
 * columns of every returned row as sorted, pipe-joined keys. Each test pins one lookup to one
 * seeded result. Several tests also pass a second employee or an out-of-range date to show which
 * rows drop out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class TravelTests : DatabaseTest
    {
        /// <summary>
        /// Each row becomes its column values joined by "|" through their ToString forms, and the
        /// keys are sorted ordinally so row order never matters. Because '*' sorts before 'C',
        /// "*|*|*" comes ahead of "C2A|2PC|2PG".
        /// </summary>
        private static string[] Keys(IEnumerable<Dictionary<string, object>> rows, params string[] columns)
        {
            return rows.Select(r => string.Join("|", columns.Select(c => r[c]))).OrderBy(k => k, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void GetEmployeeGradeClass_gives_company_payroll_grade_and_class()
        {
            var rows = LoadDataSet.Instance.GetEmployeeGradeClass("20000001,20250101");

            // The same grade and class appear in the PDSTVDEFAULT test, with the two columns
            // listed in the other order.
            Assert.Equal(new[] { "C2A|2PG|2PC" }, Keys(rows, "CompanyID", "PayrollGrade", "PayrollClass"));
        }

        [Fact]
        public void GetEmployeeGradeClassMD_gives_company_travel_class_and_grade()
        {
            var rows = LoadDataSet.Instance.GetEmployeeGradeClassMD("20000001,20250101");

            // 2TC is the travel class that PDSTVTOACCOM matches below for this employee.
            Assert.Equal(new[] { "C2A|2TC|2TG" }, Keys(rows, "CompanyID", "TravelClass", "TravelGrade"));
        }

        [Fact]
        public void PDSTVDEFAULT_lists_the_rows_valid_on_the_date_for_the_employees_company_class_and_grade()
        {
            var rows = LoadDataSet.Instance.PDSTVDEFAULT("20000001,20250101");

            // Both the all-wildcard row and the row for the employee's own company, class and
            // grade are returned.
            Assert.Equal(new[] { "*|*|*", "C2A|2PC|2PG" }, Keys(rows, "CompanyID", "PayrollClass", "PayrollGrade"));
            // On 18991231 no row is valid, so the result is empty rather than falling back to the
            // wildcard row.
            Assert.Empty(LoadDataSet.Instance.PDSTVDEFAULT("20000001,18991231"));
        }

        [Fact]
        public void PDSTVTOROUTE_lists_the_routes_of_the_travel_type_and_currency()
        {
            var rows = LoadDataSet.Instance.PDSTVTOROUTE("20000001,20250101,2TT1,2CU");

            Assert.Equal(new[] { "*|*|2CU", "C2A|2TT1|2CU" }, Keys(rows, "CompanyID", "TravelType", "Currency"));
            // For employee 20000003 only the wildcard route remains, so the company-specific row
            // depends on the employee.
            Assert.Equal(new[] { "*|*|2CU" }, Keys(LoadDataSet.Instance.PDSTVTOROUTE("20000003,20250101,2TT1,2CU"), "CompanyID", "TravelType", "Currency"));
        }

        [Fact]
        public void PDSTVTOACCOM_lists_the_accommodation_rows_of_the_employees_travel_class()
        {
            var rows = LoadDataSet.Instance.PDSTVTOACCOM("20000001,20250101,2TT1,2CU");

            Assert.Equal(new[] { "*|*", "C2A|2TC" }, Keys(rows, "CompanyID", "TravelClass"));
            Assert.Equal(new[] { "*|*" }, Keys(LoadDataSet.Instance.PDSTVTOACCOM("20000003,20250101,2TT1,2CU"), "CompanyID", "TravelClass"));
        }

        [Fact]
        public void PDSTVCOSTTYPE_lists_the_cost_types_allowed_for_the_travel_type()
        {
            var rows = LoadDataSet.Instance.PDSTVCOSTTYPE("20000001,20250101,2TT1");

            Assert.Equal(new[] { "2CT1|2W1", "2CT2|2W2" }, Keys(rows, "CostType", "Wagetype"));
        }

        [Fact]
        public void PDSTVCOSTCURR_lists_the_currencies_allowed_for_the_travel_type()
        {
            var rows = LoadDataSet.Instance.PDSTVCOSTCURR("20000001,20250101,2TT1");

            Assert.Equal(new[] { "2CU", "2CV" }, Keys(rows, "Currency"));
        }

        [Fact]
        public void PDSTVCOSTRATE_gives_the_cost_row_of_the_currency_and_cost_type()
        {
            var rows = LoadDataSet.Instance.PDSTVCOSTRATE("20000001,20250101,2TT1,2CU,2CT1");

            Assert.Equal(new[] { "C2A|2TT1|2CU|2CT1" }, Keys(rows, "CompanyID", "TravelType", "Currency", "CostType"));
        }

        [Fact]
        public void PDSTVCOSTNUMBER_gives_the_wage_type_and_day_count_of_the_cost_type()
        {
            var rows = LoadDataSet.Instance.PDSTVCOSTNUMBER("2CT1");

            // IsCountDay and CountDay must render as "1" and "3" through ToString; a boolean
            // column would join as "True" and fail.
            Assert.Equal(new[] { "2CT1|2W1|1|3" }, Keys(rows, "CostType", "Wagetype", "IsCountDay", "CountDay"));
        }
    }
}
