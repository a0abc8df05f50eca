/*
 * Checks the medical benefit data sets of LoadDataSet: who can be a patient, which treatment
 * types, family categories and cost types the plafond and cover rows allow for an employee, and
 * the claim status reports. Most methods take comma-separated positional values, a few take
 * Field[Op]Value filters.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using Xunit;

namespace BackEnd.Tests
{
    public class MedicalTests : DatabaseTest
    {
        /// <summary>
        /// Sorts before joining, so results ignore row order.
        /// </summary>
        private static string Values(IEnumerable<Dictionary<string, object>> rows, string column)
        {
            return string.Join(",", rows.Select(r => (string)r[column]).OrderBy(v => v));
        }

        [Fact]
        public void CPDSMEDPATIENTNAME_lists_the_employee_and_family_members_with_medical_cover()
        {
            var rows = LoadDataSet.Instance.CPDSMEDPATIENTNAME("10000001");

            // The employee and each covered family member appear as a code and a name.
            Assert.Equal(new[] { "0001:Rina Lestari", "F02:Andi Lestari" }, rows.Select(r => r["Code"] + ":" + r["Desc"]).OrderBy(v => v));
        }

        [Fact]
        public void PDSBNMEDCOSTYP_returns_the_cost_types_of_the_matching_cover_rows()
        {
            var rows = LoadDataSet.Instance.PDSBNMEDCOSTYP("TreatmentType[Eq]TIN,MedicalFamily[Eq]F03");

            Assert.Equal("K03", Values(rows, "CostType"));
            // A family category without matching cover rows returns nothing rather than a default.
            Assert.Empty(LoadDataSet.Instance.PDSBNMEDCOSTYP("TreatmentType[Eq]TIN,MedicalFamily[Eq]F09"));
        }

        [Theory]
        [InlineData("10000001", "TIN,TOP")]
        [InlineData("10000002", "TBR,TOP")]
        public void PDSBNMEDTREATTYP_matches_plafond_rows_by_wildcard_or_the_employees_payroll_data(string employee, string types)
        {
            // The same plafond data gives different treatment types for two employees, because a
            // row applies either to all by wildcard or only where it matches the employee's
            // payroll data.
            Assert.Equal(types, Values(LoadDataSet.Instance.PDSBNMEDTREATTYP(employee + ",20261214"), "TreatmentType"));
        }

        [Fact]
        public void PDSBNMEDFAMCAT_lists_the_family_categories_the_plafond_allows()
        {
            var rows = LoadDataSet.Instance.PDSBNMEDFAMCAT("10000001,20261214,TIN");

            Assert.Equal("F02", Values(rows, "MedicalFamily"));
        }

        [Theory]
        [InlineData("10000001", "20261214", "TBR")]
        [InlineData("10000002", "20261214", "TBR,TIN")]
        [InlineData("10000001", "19991231", "TBR,TIN")]
        public void PDSBNMEDTREATTYPCLAIM_narrows_to_the_configured_treatment_only_for_the_configured_gender_on_the_date(string employee, string date, string types)
        {
            // Narrowing to the single configured treatment happens only when both the employee's
            // gender and the date match the configuration; otherwise both treatment types come
            // back.
            Assert.Equal(types, Values(LoadDataSet.Instance.PDSBNMEDTREATTYPCLAIM(employee + "," + date + ",MCI"), "TreatmentType"));
        }

        [Theory]
        [InlineData("10000001", "F01,F02")]
        [InlineData("10000002", "F01,F03")]
        public void PDSBNMEDFAMCATCLAIM_matches_cover_rows_by_wildcard_or_the_employees_payroll_data(string employee, string families)
        {
            Assert.Equal(families, Values(LoadDataSet.Instance.PDSBNMEDFAMCATCLAIM(employee + ",20261214,TIN"), "MedicalFamily"));
        }

        [Fact]
        public void PDSBNMEDCOSTYPCLAIM_lists_the_cost_types_covered_for_treatment_and_family()
        {
            var rows = LoadDataSet.Instance.PDSBNMEDCOSTYPCLAIM("10000002,20261214,TIN,F03");

            Assert.Equal("K03", Values(rows, "CostType"));
        }

        [Fact]
        public void PDSBNMEDTREATCOVER_returns_the_cover_row_for_treatment_and_family()
        {
            var row = Assert.Single(LoadDataSet.Instance.PDSBNMEDTREATCOVER("10000001,20261214,TIN,F02"));

            Assert.Equal("C1A", row["CompanyID"]);
            Assert.Equal("K02", row["CostType"]);
            // An employee with no matching cover gets no row.
            Assert.Empty(LoadDataSet.Instance.PDSBNMEDTREATCOVER("19999999,20261214,TIN,F02"));
        }

        [Theory]
        [InlineData(",,", "10000001:20260110,10000002:20260115,10000003:20260101")]
        [InlineData("10000002,10000003", "10000002:20260115,10000003:20260101")]
        public void PDSBNMEDCLAIMSTATUSRESULT_lists_the_claims_of_the_status_for_the_selected_employees(string employees, string claims)
        {
            // Empty positions are not used as filters: with both employee positions empty every
            // claim of the status and company is returned, with two IDs only those employees; row
            // order is asserted as returned.
            var rows = LoadDataSet.Instance.PDSBNMEDCLAIMSTATUSRESULT("20260101,20261231,MS2,C1A,," + employees + ",,,,");

            Assert.Equal(claims, string.Join(",", rows.Select(r => r["EmployeeID"] + ":" + r["StartDate"])));
        }

        [Fact]
        public void PDSBNMEDCLAIMSTATUSRESULTOLD_lists_the_claims_with_their_descriptions()
        {
            // The older variant adds descriptions for status, claim type, treatment type and
            // family; TotalAmount stays a decimal.
            var row = Assert.Single(LoadDataSet.Instance.PDSBNMEDCLAIMSTATUSRESULTOLD("20260101,20260131,MS2,C1A,,,,,,,"));

            Assert.Equal("10000003", row["EmployeeID"]);
            Assert.Equal("Approved", row["MedicalClaimStatusDesc"]);
            Assert.Equal("Inpatient claim", row["ClaimTypeDescription"]);
            Assert.Equal("Inpatient", row["TreatmentTypeDesc"]);
            Assert.Equal("Employee", row["MedicalFamilyDescription"]);
            Assert.Equal(500000m, row["TotalAmount"]);
        }
    }
}
