/*
 * Counts how much of an employee's absence quota is already used, for a validation step that
 * receives its database, entities and table name in one parameters dictionary. It reads the
 * absence type, then the quota record in force on the key's StartDate, then every absence type
 * sharing that quota type, and finally sums the matching absences in the quota's deduction window.
 * When the absence type or the quota record is not found, the total stays zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Implementation.TM.Validation
{
    public class PreTMValidation
    {
        /// <summary>
        /// Sums TotalAbsenceTaken of the employee's absences (parameters "tableName") whose absence type counts
        /// against the same quota type (PHRTMABSTYP.AbsenceQuotaType) as dataEntity's AbsenceType and which start
        /// inside the deduction window of the employee's PHRPA0017 quota record covering keyEntity's StartDate.
        /// </summary>
        public void CekAbsenceQuotaMain(ref Dictionary<string, object> parameters, bool countOnly, ref int totalAbsenceTaken)
        {
            // parameters must hold db, keyEntity and dataEntity, and tableName once a quota is
            // found; a missing key throws KeyNotFoundException and a wrong type
            // InvalidCastException.
            IDatabase db = (IDatabase)parameters["db"];
            Dictionary<string, object> keyEntity = (Dictionary<string, object>)parameters["keyEntity"];
            Dictionary<string, object> dataEntity = (Dictionary<string, object>)parameters["dataEntity"];
            // Reset first, so every early exit reports zero instead of the caller's earlier value.
            totalAbsenceTaken = 0;

            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "AbsenceType", Operator = WhereClauseOperator.EqualTo, TargetValue = dataEntity["AbsenceType"] });
            // When several rows share the absence type, the first returned is used.
            Dictionary<string, object> absenceType = db.GetData("PHRTMABSTYP", where).FirstOrDefault();

            Dictionary<string, object> quota = null;
            if (absenceType != null)
            {
                where = new List<WhereClause>();
                where.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = keyEntity["EmployeeID"] });
                where.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.EqualTo, TargetValue = absenceType["AbsenceQuotaType"] });
                where.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LessThanOrEqualTo, TargetValue = keyEntity["StartDate"] });
                where.Add(new WhereClause { FieldName = "EndDate", Operator = WhereClauseOperator.GreaterThanOrEqualTo, TargetValue = keyEntity["StartDate"] });
                // The quota record is the one whose StartDate to EndDate range, inclusive, holds
                // keyEntity's StartDate; when ranges overlap, the first returned wins.
                quota = db.GetData("PHRPA0017", where).FirstOrDefault();
            }

            if (quota != null)
            {
                where = new List<WhereClause>();
                where.Add(new WhereClause { FieldName = "AbsenceQuotaType", Operator = WhereClauseOperator.EqualTo, TargetValue = absenceType["AbsenceQuotaType"] });
                // The set includes dataEntity's own type, which has this quota type; types are
                // compared as text, so absences must match their Convert.ToString form.
                HashSet<string> quotaTypes = new HashSet<string>(db.GetData("PHRTMABSTYP", where).Select(t => Convert.ToString(t["AbsenceType"])));

                where = new List<WhereClause>();
                where.Add(new WhereClause { FieldName = "EmployeeID", Operator = WhereClauseOperator.EqualTo, TargetValue = keyEntity["EmployeeID"] });
                where.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.GreaterThanOrEqualTo, TargetValue = quota["StartDeduction"] });
                where.Add(new WhereClause { FieldName = "StartDate", Operator = WhereClauseOperator.LessThanOrEqualTo, TargetValue = quota["EndDeduction"] });
                // The window is inclusive and tests only each absence's StartDate, so an absence
                // starting inside it counts in full even if it ends after EndDeduction. NULL
                // totals are filtered out because Convert.ToDecimal throws on DBNull. The two
                // StartDate conditions get separate parameters @p1 and @p2.
                decimal total = db.GetData(parameters["tableName"].ToString(), where)
                    .Where(a => quotaTypes.Contains(Convert.ToString(a["AbsenceType"])) && !(a["TotalAbsenceTaken"] is DBNull))
                    .Sum(a => Convert.ToDecimal(a["TotalAbsenceTaken"], CultureInfo.InvariantCulture));
                // Convert.ToInt32 rounds to the nearest integer, ties to even: 2.5 gives 2 and 3.5
                // gives 4; a total beyond int range throws OverflowException.
                totalAbsenceTaken = Convert.ToInt32(total);
            }
        }
    }
}
