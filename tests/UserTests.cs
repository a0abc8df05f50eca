/*
 * Checks the three mass-user generation lookups against the same seeded employees. Arguments are a
 * comma-separated positional list. The first position is a pattern that, per the theory, decides
 * how passwords are set, and the second is a company that narrows the employees. Each lookup must
 * return only employees eligible for a new user, with role and profile filled in.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class UserTests : DatabaseTest
    {
        /// <summary>
        /// The empty second position leaves the company open, so every company's eligible employees
        /// are listed.
        /// </summary>
        private const string AllCompanies = "0002,,Secret3,3UT,3MENU,t3a";

        /// <summary>
        /// Sorts by the string form so the order of the returned IDs never affects the comparison.
        /// </summary>
        private static IEnumerable<object> EmployeeIDs(IEnumerable<Dictionary<string, object>> rows)
        {
            return rows.Select(r => r["EmployeeID"]).OrderBy(v => v.ToString());
        }

        [Fact]
        public void PDSGENERATEMASSUSER_lists_the_authorised_employees_without_a_user_with_granted_role_and_profile()
        {
            var rows = LoadDataSet.Instance.PDSGENERATEMASSUSER(AllCompanies).ToList();

            Assert.Equal(new[] { "30000011", "30000013" }, EmployeeIDs(rows));
            var row = rows.Single(r => (string)r["EmployeeID"] == "30000011");
            // Only this variant derives UserName from the employee ID with a suffix, and it also
            // returns user type, full name, ChangeBy and Active.
            Assert.Equal(new object[] { "30000011HR", "Eka Tiga", "3UT", "3RG", "3PF", "Secret3", "u3admin", "0" },
                new[] { row["UserName"], row["FullName"], row["UserType"], row["Roles"], row["Profile"], row["Password"], row["ChangeBy"], row["Active"] });
        }

        [Fact]
        public void PDSGENERATEMASSUSERNOUSERTYPE_lists_the_authorised_employees_without_a_user_with_granted_role_and_profile()
        {
            var rows = LoadDataSet.Instance.PDSGENERATEMASSUSERNOUSERTYPE(AllCompanies).ToList();

            Assert.Equal(new[] { "30000011", "30000013" }, EmployeeIDs(rows));
            // In these two variants UserName equals the EmployeeID itself.
            Assert.All(rows, r => Assert.Equal(new object[] { r["EmployeeID"], "3RG", "3PF", "Secret3" },
                new[] { r["UserName"], r["Roles"], r["Profile"], r["Password"] }));
        }

        [Fact]
        public void PDSGENERATEMASSUSERNOUSERTYPEOLD_lists_the_authorised_employees_without_a_user_with_granted_role_and_profile()
        {
            var rows = LoadDataSet.Instance.PDSGENERATEMASSUSERNOUSERTYPEOLD(AllCompanies).ToList();

            Assert.Equal(new[] { "30000011", "30000013" }, EmployeeIDs(rows));
            Assert.All(rows, r => Assert.Equal(new object[] { r["EmployeeID"], "3RG", "3PF", "Secret3" },
                new[] { r["UserName"], r["Roles"], r["Profile"], r["Password"] }));
        }

        [Theory]
        [InlineData("0002", "Secret3")]
        [InlineData("3PP", "pw30000011")]
        [InlineData("0001", null)]
        public void Mass_user_generation_narrows_to_the_given_company_and_sets_the_password_by_pattern(string pattern, string password)
        {
            // Company C31 narrows all three lookups to employee 30000011.
            string parameters = pattern + ",C31,Secret3,3UT,3MENU,t3a";
            var results = new[]
            {
                LoadDataSet.Instance.PDSGENERATEMASSUSER(parameters),
                LoadDataSet.Instance.PDSGENERATEMASSUSERNOUSERTYPE(parameters),
                LoadDataSet.Instance.PDSGENERATEMASSUSERNOUSERTYPEOLD(parameters)
            };

            foreach (var rows in results)
            {
                var row = rows.Single();
                Assert.Equal("30000011", row["EmployeeID"]);
                // Pattern "0002" keeps the given password, "3PP" gives "pw30000011", and "0001"
                // gives some eight-character password whose value is not fixed, so only its length
                // is checked.
                if (password == null)
                    Assert.Equal(8, ((string)row["Password"]).Length);
                else
                    Assert.Equal(password, row["Password"]);
            }
        }
    }
}
