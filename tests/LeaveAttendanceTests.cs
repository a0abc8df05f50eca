/*
 * Checks the leave and attendance data sets of LoadDataSet against fixed employees in the test
 * data: which absence types an employee may choose, how a day type is found, how many quota days
 * are taken, and the reminder and birthday lists. Depending on the method, parameters are
 * comma-separated positional values or Field[Op]Value filters.
 */
using System;
using System.Linq;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class LeaveAttendanceTests : DatabaseTest
    {
        [Fact]
        public void PDSTMABSENTYPE_lists_the_deductible_types_of_the_employees_quota()
        {
            var rows = LoadDataSet.Instance.PDSTMABSENTYPE("10000001");

            // Sorted before comparing, so only the set of types is checked.
            Assert.Equal(new[] { "AL", "CL" }, rows.Select(r => (string)r["AbsenceType"]).OrderBy(t => t));
        }

        [Fact]
        public void PDSTMABSENCETYPEWF_lists_non_deductible_types_and_those_whose_deduction_window_covers_today()
        {
            var rows = LoadDataSet.Instance.PDSTMABSENCETYPEWF("10000002");

            Assert.Equal(new[] { "ML", "SL" }, rows.Select(r => (string)r["AbsenceType"]).OrderBy(t => t));
            // ML comes back with its quota type filled in.
            Assert.Equal("QM", rows.Single(r => (string)r["AbsenceType"] == "ML")["AbsenceQuotaType"]);
        }

        [Fact]
        public void PDSHRTMABSTYP_lists_non_deductible_types_then_the_employees_deductible_ones()
        {
            var rows = LoadDataSet.Instance.PDSHRTMABSTYP("10000001,20260101,20261231");

            // Compared unsorted: the non-deductible type must come first, then the employee's
            // deductible types.
            Assert.Equal(new[] { "SL", "AL", "CL" }, rows.Select(r => (string)r["AbsenceType"]));
        }

        [Fact]
        public void PDSTMDAYTYPE_returns_the_employees_day_type_row()
        {
            // A day type row stored for the employee and date is returned as is.
            var row = Assert.Single(LoadDataSet.Instance.PDSTMDAYTYPE("EmployeeID[Eq]10000001,StartDate[Eq]20261214"));

            Assert.Equal("10000001", row["EmployeeID"]);
            Assert.Equal("20261214", row["StartDate"]);
        }

        [Fact]
        public void PDSTMDAYTYPE_falls_back_to_that_day_of_the_work_schedule_calendar()
        {
            // With no stored row for that day, the work schedule calendar supplies the row; a day
            // missing from both sources gives no row.
            var row = Assert.Single(LoadDataSet.Instance.PDSTMDAYTYPE("EmployeeID[Eq]10000001,StartDate[Eq]20261215"));

            Assert.Equal("WSL1", row["WorkScheduleType"]);
            Assert.Equal("20261215", row["DateSpecified"]);
            Assert.Empty(LoadDataSet.Instance.PDSTMDAYTYPE("EmployeeID[Eq]10000001,StartDate[Eq]20261217"));
        }

        [Fact]
        public void PDSGETQTEKEN_returns_the_days_taken_against_the_quota()
        {
            // Values are employee, two dates, absence type and a last value, in that order; the
            // total comes back as a string.
            var row = Assert.Single(LoadDataSet.Instance.PDSGETQTEKEN("10000001,20261214,20261214,AL,t1rina"));

            Assert.Equal("2", row["TotalAbsenceTaken"]);
        }

        [Theory]
        [InlineData("CL", "3")]
        [InlineData("ML", "7")]
        public void PDSGETQTEKEN_counts_only_types_of_the_same_quota_type_inside_the_deduction_window(string absenceType, string taken)
        {
            // CL and ML give different totals for the same employee because only types sharing the
            // requested type's quota type and inside its deduction window are counted.
            var row = Assert.Single(LoadDataSet.Instance.PDSGETQTEKEN("10000002,20261214,20261214," + absenceType + ",t1rina"));

            Assert.Equal(taken, row["TotalAbsenceTaken"]);
        }

        [Fact]
        public void GetEmployeeReminder_lists_the_tasks_of_the_person_in_charge()
        {
            // Reminders are found by the user name of the person in charge; Employee joins ID and
            // name with a dash.
            var row = Assert.Single(LoadDataSet.Instance.GetEmployeeReminder("u1rina"));

            Assert.Equal("10000001 - Rina Lestari", row["Employee"]);
            Assert.Equal("12", row["Bulan"]);
            Assert.Equal("20", row["Tanggal"]);
            Assert.Equal("nophoto.gif", row["Picture"]);
            Assert.Equal("Contract ends", row["TaskTypeDescription"]);
            Assert.Equal("Open", row["TaskStatusDescription"]);
        }

        [Fact]
        public void GetEmployeeBirthDays_lists_employees_born_in_the_month_with_their_age()
        {
            // Month[Eq]3 selects by birth month; only IDs starting with 1 are kept, so rows from
            // other data scripts do not interfere.
            var rows = LoadDataSet.Instance.GetEmployeeBirthDays("Month[Eq]3")
                .Where(r => ((string)r["Employee"]).StartsWith("1")).ToList();

            var row = Assert.Single(rows);
            Assert.Equal("10000001 - Rina Lestari", row["Employee"]);
            Assert.Equal("15", row["Tanggal"]);
            // Umur is the current year minus 1990, so it is compared with a value computed at run
            // time rather than a fixed number.
            Assert.Equal(DateTime.Now.Year - 1990, row["Umur"]);
        }
    }
}
