/*
 * Checks the outbox and archive workflow lookups, which take Field[Eq]value filters carrying a
 * Token and a ResultType. ResultType 1 yields the token user's own requests. Another value yields
 * the requests they must approve. Order is asserted exactly, so both lookups must sort newest
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class WorkflowTests : DatabaseTest
    {
        private static List<Dictionary<string, object>> Run(string dataSet, string filter)
        {
            // Any name other than PDSWFOUTBOX0002 runs the archive lookup.
            return dataSet == "PDSWFOUTBOX0002" ? LoadDataSet.Instance.PDSWFOUTBOX0002(filter) : LoadDataSet.Instance.PDSWFARCHIVE0002(filter);
        }

        [Fact]
        public void PDSWFOUTBOX0002_with_result_type_1_lists_the_users_own_open_requests_newest_first()
        {
            var rows = LoadDataSet.Instance.PDSWFOUTBOX0002("Token[Eq]t2wf,ResultType[Eq]1");

            // The expected RegIDs are in descending order, so the test depends on the lookup's
            // ordering.
            Assert.Equal(new[] { "2002", "2001", "2000" }, rows.Select(r => r["RegID"]));
            Assert.Equal(new object[] { "Leave request", "Leave flow", "20000022 - Victor", "20000021 - Wendy", "Approve", "For me" },
                new[] { "BizProcessName", "BizFlowName", "RequesterIDName", "OnBehalfName", "TaskName", "Subject" }.Select(c => rows[0][c]));
            // rows[1] is request 2001; its StartDate holds only the date part of the action
            // timestamp.
            Assert.Equal(new object[] { "Approve", "u2x", "20250103100000", "20250102" },
                new[] { "LastAction", "LastActionPIC", "LastActionDate", "StartDate" }.Select(c => rows[1][c]));
        }

        [Fact]
        public void PDSWFARCHIVE0002_with_result_type_1_lists_the_users_own_finished_requests()
        {
            var rows = LoadDataSet.Instance.PDSWFARCHIVE0002("Token[Eq]t2wf,ResultType[Eq]1");

            Assert.Equal(new[] { "2011", "2010" }, rows.Select(r => r["RegID"]));
            Assert.Equal(new object[] { "20000021 - Wendy", "Own" }, new[] { rows[0]["RequesterIDName"], rows[0]["Subject"] });
        }

        [Theory]
        [InlineData("PDSWFOUTBOX0002", "2", "2005,2004,2003")]
        [InlineData("PDSWFARCHIVE0002", "2", "2015,2014,2013")]
        public void Workflow_result_type_other_than_1_gives_requests_to_approve_by_employee_position_or_role(string dataSet, string type, string regIds)
        {
            var rows = Run(dataSet, "Token[Eq]t2wf,ResultType[Eq]" + type);

            Assert.Equal(regIds, string.Join(",", rows.Select(r => r["RegID"])));
        }

        [Theory]
        [InlineData("PDSWFOUTBOX0002", "2004")]
        [InlineData("PDSWFARCHIVE0002", "2014")]
        public void Workflow_token_and_result_type_are_left_out_of_the_filter(string dataSet, string regId)
        {
            // Token and ResultType sit at the ends of the list, yet only RequesterID filters the
            // rows, narrowing type 2's three results down to one.
            var rows = Run(dataSet, "ResultType[Eq]2,RequesterID[Eq]20000023,Token[Eq]t2wf");

            Assert.Equal(new[] { regId }, rows.Select(r => r["RegID"]));
        }
    }
}
