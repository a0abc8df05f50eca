/*
 * Runs the training lookups and exam procedures through LoadDataSet.Instance and checks the
 * returned dictionaries column by column. Where a procedure also writes, the Row helper reads the
 * touched tables back with plain SQL. The question bank, timer, log and booking tables are checked
 * the same way. The exam-result theory then calls the procedure a second time with the same
 * filter, to check that a repeat yields an Error row and leaves the saved score as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class TrainingTests : DatabaseTest
    {
        /// <summary>
        /// Runs ad hoc SQL through the DbAccess returned by DatabaseFactory.Create and returns its
        /// only row; Single throws when the query yields zero or several rows, so each check also
        /// proves the row is unique.
        /// </summary>
        private static Dictionary<string, object> Row(string sql, params DbParameter[] parameters)
        {
            // ExecuteToDictionary needs ref slots for output parameters and a message, so an empty
            // array and an empty string are supplied and then ignored.
            DbParameter[] output = new DbParameter[0];
            string msg = "";
            return ((DbAccess)DatabaseFactory.Create()).ExecuteToDictionary(parameters, ref output, sql, ref msg).Single();
        }

        [Fact]
        public void CPDSTRNTYPE_lists_the_training_types_of_the_relationship_object()
        {
            var row = LoadDataSet.Instance.CPDSTRNTYPE("2DG1").Single();

            Assert.Equal(new object[] { "2DT1", "2DG1", "Safety" }, new[] { row["ObjectId"], row["RelObject"], row["ObjectDesc"] });
        }

        [Fact]
        public void CPDSTRNEVENT_lists_the_planned_events_of_the_training_type()
        {
            var row = LoadDataSet.Instance.CPDSTRNEVENT("2DT1").Single();

            Assert.Equal(new object[] { "2DE1", "2DT1", "Safety March" }, new[] { row["ObjectId"], row["RelObject"], row["ObjectDesc"] });
        }

        [Fact]
        public void Training_lookups_with_an_empty_filter_list_every_current_type_and_planned_event()
        {
            // Only IDs starting with "2" are compared, so any other rows the lookups return on an
            // empty filter are ignored; sorting makes the check independent of row order.
            var types = LoadDataSet.Instance.CPDSTRNTYPE("").Select(r => (string)r["ObjectId"]).Where(id => id.StartsWith("2"));
            var events = LoadDataSet.Instance.CPDSTRNEVENT("").Select(r => (string)r["ObjectId"]).Where(id => id.StartsWith("2"));

            Assert.Equal(new[] { "2DT1", "2DT2" }, types.OrderBy(id => id));
            Assert.Equal(new[] { "2DE1", "2DE2" }, events.OrderBy(id => id));
        }

        [Fact]
        public void PDSTR0001_gives_the_booking_with_event_type_and_delivery()
        {
            var row = LoadDataSet.Instance.PDSTR0001("EmployeeID[Eq]20000011").Single();

            Assert.Equal(new object[] { "2DE1", "P", "01", "Room 2", "Safety", "Safety March", "2DT1", "0002" },
                new[] { "ObjectID", "Status", "BookingStatus", "Notes", "TrainingType", "TrainingEvent", "parent", "DeliveryMethod" }.Select(c => row[c]));
        }

        [Fact]
        public void PDSTRRES_gives_the_event_with_its_instructor()
        {
            var row = LoadDataSet.Instance.PDSTRRES("ResourceID[Eq]2DE1").Single();

            Assert.Equal(new object[] { "2DE1", "Ann Tutor", "2R1" }, new[] { row["ResourceID"], row["ResourceName"], row["Instrutor"] });
        }

        [Fact]
        public void PHRTRRES_gives_the_resource()
        {
            var row = LoadDataSet.Instance.PHRTRRES("ResourceID[Eq]2R1").Single();

            Assert.Equal(new object[] { "19000101", "99991231", "Ann Tutor" }, new[] { row["StartDate"], row["EndDate"], row["ResourceName"] });
        }

        [Fact]
        public void PDSELERCHECKANS_scores_a_right_answer_in_the_question_bank()
        {
            var rows = LoadDataSet.Instance.PDSELERCHECKANS("B,4,2DT1,DT,2C1,4,u2ann,2DE1");

            Assert.Equal("PRE", rows.Single()["TestType"]);
            // The bank row for course 2C1, sequence 4 must now hold the answer B, the user u2ann
            // and a ValueResult of 0.25. The literal is typed decimal because Assert.Equal
            // compares boxed values, and a decimal equals only another decimal.
            var bank = Row("SELECT ValueResult, UserAnswer, CreateBy FROM PHRTRQUESBANK WHERE Course = '2C1' AND Sequence = 4");
            Assert.Equal(new object[] { 0.25m, "B", "u2ann" }, new[] { bank["ValueResult"], bank["UserAnswer"], bank["CreateBy"] });
        }

        [Theory]
        [InlineData("2C1", "2T1", 75, "Pass", "PreTest", "00")]
        [InlineData("2C2", "2T2", 50, "Failed", "PostTest", "02")]
        public void PDSPELERCALRES_totals_the_exam_and_saves_timer_log_and_test_result(string course, string timer, int score, string result, string test, string status)
        {
            // Filter entries are comma-separated Field[Eq]value pairs; StartExam and LasSeq are
            // echoed back later as the timer's TimeStart and the log's LastSequence.
            string filter = "CreateBy[Eq]u2ann,Course[Eq]" + course + ",DT[Eq]2DT1,TrainingEvent[Eq]2DE1,StartExam[Eq]20250101080000,LasSeq[Eq]7";
            var row = LoadDataSet.Instance.PDSPELERCALRES(filter).Single();

            // The casts to decimal matter because the columns come back boxed as decimal; an int
            // 75 would not equal a decimal 75. Case one expects a score of 75 and "Pass", case two
            // 50 and "Failed".
            Assert.Equal((decimal)score, row["NilaiUjian"]);
            Assert.Equal(result, row["HasiliUjian"]);
            // After scoring, no question bank rows remain for this user and course. COUNT is
            // converted so the provider's integer type does not matter.
            Assert.Equal(0, Convert.ToInt32(Row("SELECT COUNT(*) n FROM PHRTRQUESBANK WHERE CreateBy = 'u2ann' AND Course = @course",
                new DbParameter { Name = "@course", Value = course })["n"]));
            var tm = Row("SELECT Status, TimeStart, Score FROM PHRTRTIMER WHERE ID = @timer", new DbParameter { Name = "@timer", Value = timer });
            Assert.Equal(new object[] { "F", "20250101080000", (decimal)score }, new[] { tm["Status"], tm["TimeStart"], tm["Score"] });
            // Assert.Equal with a plain 7 passes only when LastSequence comes back as a boxed int.
            Assert.Equal(7, Row("SELECT LastSequence FROM PHRELERLOG WHERE EmployeeID = '20000011'")["LastSequence"]);
            var booking = Row("SELECT * FROM PHROM0036 WHERE EmployeeID = '20000011'");
            // The column named by test (PreTest or PostTest) receives the score and Status becomes
            // "00" or "02". Notes keeps "Room 2", the same value PDSTR0001 reports.
            Assert.Equal(new object[] { (decimal)score, status, "Room 2" }, new[] { booking[test], booking["Status"], booking["Notes"] });
            var other = Row("SELECT * FROM PHROM0036 WHERE EmployeeID = '20000012'");
            // Employee 20000012's booking must keep a null score column and status "00", so the
            // update is limited to 20000011.
            Assert.Equal(new object[] { DBNull.Value, "00" }, new[] { other[test], other["Status"] });

            // A second run with the same filter returns an Error row, and the stored score stays
            // as the first run left it.
            Assert.True(LoadDataSet.Instance.PDSPELERCALRES(filter).Single().ContainsKey("Error"));
            Assert.Equal((decimal)score, Row("SELECT * FROM PHROM0036 WHERE EmployeeID = '20000011'")[test]);
        }
    }
}
