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

            Assert.Equal(new[] { "AL" }, rows.Select(r => r["AbsenceType"]));
        }
    }
}
