/*
 * Checks the payroll data sets of LoadDataSet: the monthly and yearly tax report rows and CSV
 * header, how empty parameters and hires or leavers in the period are handled, and the employee
 * selection of the fixed and variable calculation scenarios. EmployeeIDs keeps only IDs starting
 * with 3, sorted and space separated, so rows from other data scripts are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class PayrollTests : DatabaseTest
    {
        private static string EmployeeIDs(IEnumerable<Dictionary<string, object>> rows)
        {
            return string.Join(" ", rows.Select(r => (string)r["EmployeeID"]).Where(e => e.StartsWith("3")).OrderBy(e => e));
        }

        [Fact]
        public void PDSPYCSVSPT_returns_the_monthly_tax_report_of_the_selection()
        {
            // The second value packs year and month together, split back into tahun and bulan in
            // the row; amounts come back as decimals.
            var row = LoadDataSet.Instance.PDSPYCSVSPT("C31,202611,3PG,3AR,3OF").Single();

            Assert.Equal(new object[] { "30000031", "11", "2026", "3NPWP31", "Indah Tiga", "21-100-01", 1200m, 60m },
                new[] { row["EmployeeID"], row["bulan"], row["tahun"], row["npwp_no"], row["emp_name"], row["kode_pajak"], row["TGI"], row["MT"] });
        }

        [Fact]
        public void GetCSVFileSPTBulanan_returns_the_csv_header()
        {
            // With an empty selection only the semicolon-separated header line, ended by
            // Environment.NewLine, is produced as UTF-8 bytes.
            string csv = Encoding.UTF8.GetString(LoadDataSet.GetCSVFileSPTBulanan(""));

            Assert.Equal("Masa Pajak;Tahun Pajak;Pembetulan;NPWP;Nama;Kode Pajak;Jumlah Bruto;Jumlah PPh;Kode Negara" + Environment.NewLine, csv);
        }

        [Fact]
        public void PDSPYCSVSPTYEAR_sums_the_months_of_the_year()
        {
            // The yearly report adds up the employee's months and reports the row under month 12.
            var row = LoadDataSet.Instance.PDSPYCSVSPTYEAR("C31,2026,3TO,01,3PG,30000031,30000031").Single();

            Assert.Equal(new object[] { "30000031", "12", "2026", 2200m, 110m },
                new[] { row["EmployeeID"], row["bulan"], row["tahun"], row["TGI"], row["MT"] });
        }

        [Fact]
        public void SPT_reports_do_not_filter_on_empty_parameters()
        {
            // Empty positions mean no filter, so every employee of the period is listed; the
            // yearly report also holds 30000036, who appears in the year but not in that month.
            Assert.Equal("30000031 30000032 30000035", EmployeeIDs(LoadDataSet.Instance.PDSPYCSVSPT(",202611,,,")));
            Assert.Equal("30000031 30000032 30000035 30000036", EmployeeIDs(LoadDataSet.Instance.PDSPYCSVSPTYEAR(",2026,,,,,")));
        }

        [Fact]
        public void SPT_reports_take_the_latest_records_of_hires_and_leavers_within_the_period()
        {
            var hire = LoadDataSet.Instance.PDSPYCSVSPT("C33,202611,,,").Single();
            var year = LoadDataSet.Instance.PDSPYCSVSPTYEAR("C33,2026,,,,,");
            var leaver = year.Single(r => (string)r["EmployeeID"] == "30000036");

            // A hire and a leaver inside the period are reported from their latest records, which
            // supply the name and the amounts.
            Assert.Equal(new object[] { "30000035", "Kiki Tiga", "30000035 30000036", "Lina Tiga", 1400m, 35m },
                new[] { hire["EmployeeID"], hire["emp_name"], EmployeeIDs(year), leaver["emp_name"], leaver["TGI"], leaver["MT"] });
        }

        /// <summary>
        /// Both ends of the range with a date give one row each; without the date every record is
        /// returned, so 30000031 appears twice; one end alone selects that employee only; no ends
        /// selects every employee of the scenario.
        /// </summary>
        [Theory]
        [InlineData("3SC,30000031,30000032,20261125", "30000031 30000032")]
        [InlineData("3SC,30000031,30000032,", "30000031 30000031 30000032")]
        [InlineData("3SC,30000031,,", "30000031 30000031")]
        [InlineData("3SC,,30000033,20261125", "30000033")]
        [InlineData("3SC,,,20261125", "30000031 30000032 30000033")]
        public void PDSCMTRFIXEDCAL_selects_the_employee_range_of_the_scenario(string parameters, string expected)
        {
            Assert.Equal(expected, EmployeeIDs(LoadDataSet.Instance.PDSCMTRFIXEDCAL(parameters)));
        }

        [Fact]
        public void PDSCMTRVARIABLECAL_selects_the_range_and_payroll_date_of_the_scenario()
        {
            // The variable calculation narrows the same range further by the scenario's payroll
            // date, leaving one employee.
            Assert.Equal("30000031", EmployeeIDs(LoadDataSet.Instance.PDSCMTRVARIABLECAL("3SC,30000031,30000032,20261125")));
        }
    }
}
