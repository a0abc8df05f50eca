/*
 * Checks the authorization layer on the test database: a token maps to its user and that user's
 * workflow login, GetStoreAuth returns the company rows a user's roles grant for a menu,
 * optionally narrowed by a filter string, and ListEmpIDAuth turns those grants into one quoted
 * employee list.
 */
using System.Linq;
using SoldeVex.PriveBex.Business.AuthorizationObject;
using SoldeVex.PriveBex.Business.WorkFlow;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Data.Element;
using Xunit;

namespace BackEnd.Tests
{
    public class BusinessTests : DatabaseTest
    {
        [Fact]
        public void A_token_resolves_to_its_user_and_the_users_workflow_login()
        {
            UserData user = UserData.GetByToken("t0");

            Assert.Equal("u0", user.UserName);
            Assert.Equal("00000001", new WorkFlowImplementation().GetUserLogin(user).emp_id);
            Assert.Null(UserData.GetByToken("unknown"));
        }

        [Theory]
        [InlineData("M0", "t0", "C0A")]
        [InlineData("M0X", "t0", "C0B")]
        [InlineData("M0", "unknown", "")]
        public void GetStoreAuth_grants_only_what_the_users_roles_hold_in_the_menu(string menu, string token, string expected)
        {
            var rows = GetData.Instance.GetStoreAuth("PCMEPCOMPID", "", menu, token).ToList();

            // Rows are joined with commas, so an unknown token, which grants nothing, gives the
            // empty string of the third case.
            Assert.Equal(expected, string.Join(",", rows.Select(r => r["CompanyID"])));
            // Every granted row must carry its companyid value in both SubCode and Value1; with no
            // rows the check passes.
            Assert.All(rows, r => Assert.Equal(new[] { r["companyid"], r["companyid"] }, new[] { r["SubCode"], r["Value1"] }));
        }

        [Fact]
        public void GetStoreAuth_filter_narrows_the_granted_rows()
        {
            Assert.Empty(GetData.Instance.GetStoreAuth("PCMEPCOMPID", "CompanyDescription[Eq]Other company", "M0", "t0"));
        }

        [Fact]
        public void ListEmpIDAuth_quotes_the_employees_of_granted_companies()
        {
            AuthObject auth = new AuthObject();

            // All granted employees come back in one row, each ID quoted and followed by a comma
            // and a space; an unknown menu gives no row at all.
            Assert.Equal("'00000001', ", auth.ListEmpIDAuth("M0", "t0").Single()["EmployeeID"]);
            Assert.Empty(auth.ListEmpIDAuth("NOMENU", "t0"));
        }
    }
}
