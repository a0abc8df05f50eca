/*
 * Checks the personnel, organisation, movement and recruitment data sets of LoadDataSet, plus
 * those that change data: deleting an employee's payroll status or whole record set, setting retro
 * data for vacant positions, and sending an applicant mail over SMTP. Query reads tables directly
 * through the data access layer to confirm what was deleted or updated, and Column sorts a
 * column's values by their text so assertions ignore row order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class PersonnelTests : DatabaseTest
    {
        private static List<Dictionary<string, object>> Query(string sql)
        {
            // The error message is discarded; a failing query just yields an empty list.
            string msg = "";
            return DatabaseFactory.Create().GetDataDictionaryByQuery(sql, ref msg).ToList();
        }

        private static IEnumerable<object> Column(IEnumerable<Dictionary<string, object>> rows, string name)
        {
            // Sorting by ToString lets columns of any type be compared in a fixed order.
            return rows.Select(r => r[name]).OrderBy(v => v.ToString());
        }

        [Fact]
        public void PDSPAMD1_returns_the_names_matching_the_filter()
        {
            var rows = LoadDataSet.Instance.PDSPAMD1("EmployeeID[Eq]30000001");

            Assert.Equal(new[] { "Ana Tiga" }, Column(rows, "Name"));
        }

        [Fact]
        public void PDSPALOOKUPSTAFF_lists_three_levels_of_staff_with_position_and_level()
        {
            // Three levels below the given employee come back with position, organisation,
            // external ID and organisation level.
            var rows = LoadDataSet.Instance.PDSPALOOKUPSTAFF("EmployeeID[Eq]30000001");

            Assert.Equal(new[] { "30000002", "30000003", "30000004" }, Column(rows, "EmployeeID"));
            var first = rows.Single(r => (string)r["EmployeeID"] == "30000002");
            Assert.Equal(new object[] { "Budi Tiga", "3POS2", "3ORG1", "X32", "31" },
                new[] { first["EmployeeName"], first["Position"], first["Organization"], first["ExternalID"], first["OrganizationLevel"] });
        }

        [Fact]
        public void PDSAUTHEMPMOV_lists_two_levels_of_subordinates()
        {
            // The empty LOOK entries do not narrow the result; two levels of subordinates come
            // back.
            var rows = LoadDataSet.Instance.PDSAUTHEMPMOV("EmpID[Eq]30000001,LOOKEmployeeID[Eq],LOOKFullName[Eq]");

            Assert.Equal(new[] { "30000002", "30000003" }, Column(rows, "LOOKEmployeeID"));
            Assert.Equal(new[] { "Budi Tiga", "Citra Tiga" }, Column(rows, "LOOKFullName"));
        }

        [Theory]
        [InlineData("APPI", "Applicant", "Screening")]
        [InlineData("EMPI", "Employee", "Active Three")]
        public void PDSPAEMPIDCARD_finds_the_applicant_or_employee_of_the_card(string function, string type, string status)
        {
            // WizardFunction chooses the source: APPI looks among applicants and EMPI among
            // employees with the same birth date and ID card.
            var rows = LoadDataSet.Instance.PDSPAEMPIDCARD("WizardFunction[Eq]" + function + ",BirthDate[Eq]19900101,IDCard[Eq]3IDC1").ToList();

            Assert.Equal(new object[] { type, "Company Tiga", status }, new[] { rows.Single()["Type"], rows[0]["Company"], rows[0]["Status"] });
        }

        [Fact]
        public void PDSPAWIZDEL_deletes_the_employees_payroll_status()
        {
            LoadDataSet.Instance.PDSPAWIZDEL("30000001");

            // Only the given employee's PHRPA0015 row goes; another employee's row stays.
            Assert.Empty(Query("SELECT * FROM PHRPA0015 WHERE EmployeeID = '30000001'"));
            Assert.Single(Query("SELECT * FROM PHRPA0015 WHERE EmployeeID = '30000011'"));
        }

        [Fact]
        public void PDSPA0020_without_the_flag_lists_the_record_counts_and_deletes_nothing()
        {
            // With 0 as the second value the method only reports: each table holding the employee
            // gets a row with its count and a Will be Deleted status, while the records and the
            // PHROM0002 relations remain.
            var rows = LoadDataSet.Instance.PDSPA0020("30000021,0").Where(r => (string)r["TableName"] == "PHRPA0001" || (string)r["TableName"] == "PHRPA0015");

            Assert.All(rows, r => Assert.Equal(new object[] { "1 Record", "Will be Deleted" }, new[] { r["Record"], r["Status"] }));
            Assert.Equal(2, rows.Count());
            Assert.Equal(2, Query("SELECT * FROM PHROM0002 WHERE ObjectID = '30000021' OR RelationshipObject = '30000021'").Count);
            Assert.Single(Query("SELECT * FROM PHRPA0001 WHERE EmployeeID = '30000021'"));
        }

        [Fact]
        public void PDSPA0020_with_the_flag_deletes_the_records_and_relations()
        {
            // With 1 the records, including relations where the employee is object or related
            // object, are removed and reported as Deleted.
            var rows = LoadDataSet.Instance.PDSPA0020("30000021,1");

            Assert.Contains(rows, r => (string)r["TableName"] == "PHRPA0015" && (string)r["Status"] == "Deleted");
            Assert.Empty(Query("SELECT * FROM PHRPA0001 WHERE EmployeeID = '30000021'"));
            Assert.Empty(Query("SELECT * FROM PHRPA0015 WHERE EmployeeID = '30000021'"));
            Assert.Empty(Query("SELECT * FROM PHROM0002 WHERE ObjectID = '30000021' OR RelationshipObject = '30000021'"));
        }

        [Fact]
        public void PDSPA0020_returns_nothing_and_keeps_the_records_when_there_are_payroll_results()
        {
            // An employee with payroll results gets an empty result and nothing is deleted, even
            // with the flag set.
            Assert.Empty(LoadDataSet.Instance.PDSPA0020("30000031,1"));
            Assert.Single(Query("SELECT * FROM PHRPA0001 WHERE EmployeeID = '30000031'"));
        }

        [Fact]
        public void PHROMCEKHEAD_returns_the_head_position_of_the_organisation()
        {
            // Values are organisation and a date; the head position of that organisation is
            // returned.
            var rows = LoadDataSet.Instance.PHROMCEKHEAD("3ORG1,20261214");

            Assert.Equal(new[] { "3POS1" }, Column(rows, "ObjectID"));
        }

        [Fact]
        public void PDSOMCHARTCOLOR_returns_the_template_colours_by_level()
        {
            var rows = LoadDataSet.Instance.PDSOMCHARTCOLOR("3TPL");

            // Compared unsorted, so colours and level descriptions must come in organisation level
            // order.
            Assert.Equal(new[] { "Red", "Blue" }, rows.Select(r => r["Color"]));
            Assert.Equal(new[] { "Directorate Three", "Division Three" }, rows.Select(r => r["OrganizationLevelDesc"]));
        }

        [Fact]
        public void PDSCMTABLE_returns_the_display_text_of_a_code_under_the_key()
        {
            // Values are table key, code and a column name, which also names the returned column;
            // an unknown code gives no row.
            var rows = LoadDataSet.Instance.PDSCMTABLE("3TBL,C31,Company").ToList();

            Assert.Equal("Company Tiga", rows.Single()["Company"]);
            Assert.Empty(LoadDataSet.Instance.PDSCMTABLE("3TBL,C39,Company"));
        }

        [Fact]
        public void PDSCUSTROLE_returns_the_grants_of_the_users_roles_for_the_menu()
        {
            // The grants of the user's roles for the menu include both company IDs and other
            // subcodes.
            var rows = LoadDataSet.Instance.PDSCUSTROLE("3MENU,u3admin");

            Assert.Equal(new[] { "3PF", "3RG", "C31", "C32" }, Column(rows, "SubCode"));
        }

        [Fact]
        public void PDSMOVREASON_returns_the_valid_reasons_of_the_movement_type()
        {
            Assert.Equal(new[] { "3MR1" }, Column(LoadDataSet.Instance.PDSMOVREASON("3MT"), "MovementReason"));
        }

        [Fact]
        public void PDSMOVEMPAREA_returns_the_areas_of_the_company()
        {
            Assert.Equal(new[] { "Area Three" }, Column(LoadDataSet.Instance.PDSMOVEMPAREA("C31"), "EmployeeAreaDescription"));
        }

        [Fact]
        public void PDSMOVEMPOFFICE_returns_the_offices_of_the_area()
        {
            Assert.Equal(new[] { "Office Three" }, Column(LoadDataSet.Instance.PDSMOVEMPOFFICE("3AR"), "EmployeeOfficeDesc"));
        }

        [Fact]
        public void PDSMOVEMPPYGRADE_returns_the_grades_of_the_payroll_class()
        {
            Assert.Equal(new[] { "3G1" }, Column(LoadDataSet.Instance.PDSMOVEMPPYGRADE("3PC"), "PayrollGrade"));
        }

        [Fact]
        public void PDSMOVTYPE_returns_the_movement_types_the_parameter_lists()
        {
            // The parameter names a list of movement types rather than a single type.
            Assert.Equal(new[] { "3M1", "3M2" }, Column(LoadDataSet.Instance.PDSMOVTYPE("3MOVTYPES"), "MovementType"));
        }

        [Fact]
        public void CekPosVacant_sets_the_retro_date_and_correct_status_of_its_employee()
        {
            // CekPosVacant returns no rows; its effect is the update checked below on employee
            // 00000004.
            Assert.Empty(LoadDataSet.Instance.CekPosVacant(""));

            var row = Query("SELECT RetroDate, CorrectStatus FROM PHRPA0015 WHERE EmployeeID = '00000004'").Single();
            Assert.Equal(new object[] { "20170901", "1" }, new[] { row["RetroDate"], row["CorrectStatus"] });
        }

        [Fact]
        public void GetAllJobReq_returns_the_vacancies_of_the_job_with_requirements()
        {
            // Sequence comes back as an int, not a string.
            var row = LoadDataSet.Instance.GetAllJobReq("3JOB1").Single();

            Assert.Equal(new object[] { "3POS1", "3JOB1", 1, "Bachelor degree" },
                new[] { row["PositionID"], row["JobID"], row["Sequence"], row["ObjectDescription"] });
        }

        [Fact]
        public void GetAllJobTitle_returns_the_published_vacancies_under_the_filter()
        {
            // Only published vacancies are listed, so a job without one gives no row.
            var row = LoadDataSet.Instance.GetAllJobTitle("JobID[Eq]3JOB1").Single();

            Assert.Equal(new object[] { "Head of Three", "Senior", "Unit Lead", "Leads the unit" },
                new[] { row["Position"], row["JobLevel"], row["Job"], row["JobDescription"] });
            Assert.Empty(LoadDataSet.Instance.GetAllJobTitle("JobID[Eq]3JOB2"));
        }

        [Fact]
        public void PDSRC002_returns_the_applications_with_formatted_dates()
        {
            // Dates are formatted day/month/year, and position, job, status and action come back
            // as descriptions.
            var row = LoadDataSet.Instance.PDSRC002("EmployeeID[Eq]30000091").Single();

            Assert.Equal(new object[] { "01/01/2026", "31/12/9999", "Head of Three", "Unit Lead", "Screening", "Invite" },
                new[] { row["StartDate"], row["EndDate"], row["Position"], row["Job"], row["ApplicantStatus"], row["ApplicantAction"] });
        }

        [Fact]
        public void PDSRC009_returns_the_applicant_activities()
        {
            var row = LoadDataSet.Instance.PDSRC009("EmployeeID[Eq]30000091").Single();

            Assert.Equal(new object[] { "Interview", "Scheduled", 85m }, new[] { row["ActivityTypeDesc"], row["ActivityStatusDescription"], row["Score"] });
        }

        [Fact]
        public void SendMail_mails_the_applicant_the_status_message()
        {
            // A unique temp folder receives what the listener gets; port 0 lets the OS pick a free
            // port.
            string folder = Path.Combine(Path.GetTempPath(), "mail-" + System.Guid.NewGuid());
            TcpListener listener = StandIns.SmtpStandIn.Start(0, folder);
            try
            {
                // The MAILSMTPPORT config row is pointed at the listener's actual port so that
                // SendMail sends there.
                DbParameter[] output = new DbParameter[0];
                string msg = "";
                ((DbAccess)DatabaseFactory.Create()).ExecuteToDictionary(
                    new[] { new DbParameter { Name = "@port", Value = ((IPEndPoint)listener.LocalEndpoint).Port.ToString() } }, ref output,
                    "UPDATE PCMEPAPPCONFIG SET Value = @port WHERE ConfigName = 'MAILSMTPPORT'", ref msg);

                // Values are a table name and the applicant's ID; the returned row names the
                // applicant.
                var rows = LoadDataSet.Instance.SendMail("PHRRC0002,30000091");

                Assert.Equal("30000091", rows.Single()["EmployeeID"]);
                // Exactly one file means one message was sent; it must name the recipient and
                // carry the status text.
                string mail = File.ReadAllText(Directory.GetFiles(folder).Single());
                Assert.Contains("applicant3@example.com", mail);
                Assert.Contains("Your application status has changed", mail);
            }
            finally
            {
                // Stopped in finally so the port is freed even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
