/*
 * Looks up travel cost and medical plan reference rows for one employee from a single
 * comma-separated parameter string. Each method splits that string, finds the employee's
 * attributes valid on the given date, and matches them against a rule table in which '*' in a
 * column matches any value. Where a rule table only names codes, the distinct codes are joined
 * into a quoted list such as 'A','B' and used in a second query's IN clause to fetch the full
 * rows. Every value placed inside a SQL literal first goes through EscapeSqlLiteral. When no row
 * matches at any step, the methods return an empty list rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Service.Data;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Business.AuthorizationObject;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Core.MailUtility;
using SoldeVex.PriveBex.Core.Application.Message;
using SoldeVex.PriveBex.Implementation.TM.Validation;
using SoldeVex.PriveBex.Business.WorkFlow;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA {
    public partial class LoadDataSet {

        /// <summary>
        /// Converts the value to text and doubles each single quote so the result can sit inside a
        /// quoted SQL literal; for example O'Neil becomes O''Neil, and the query reads it back as
        /// the original text.
        /// </summary>
        private static string EscapeSqlLiteral(object value) {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Returns the PHRTVCOSTYP rows for every cost type that a PHRTVTOCOST rule allows for the
        /// employee's company, travel type, grade and class on the given date.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVCOSTTYPE(string _params) {
            List<Dictionary<string, object>> _rs = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config1 = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess2 = new DbAccess(config1.DatabaseType, config1.Server, config1.Database, config1.User, config1.Password);
            List<WhereClause> wc = new List<WhereClause>();

            string error = "";
            string _costType = "";

            // values[1] is the date compared against StartDate and EndDate and values[2] is the
            // travel type; an input with fewer than three comma-separated parts makes the indexing
            // below throw.
            string[] values = _params.Split(new char[] { ','});
            Dictionary<string, object> _dic = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _dicGC = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            // Without a grade/class row there is nothing to match the rules against, so the method
            // returns the empty list before any query runs.
            if (_dicGC == null) {
                return _rs;
            }

            // Each attribute matches either its exact value or a '*' rule row, so a rule with
            // CompanyID '*' applies to every company; the rule must also be valid on the date, and
            // GROUP BY leaves one row per cost type.
            string _Qry = @" SELECT  CostType        FROM    dbo.PHRTVTOCOST WITH ( NOLOCK )       WHERE   (CompanyID = '" + EscapeSqlLiteral(_dicGC["CompanyID"].ToString()) + @"' OR CompanyID='*')                AND( TravelType = '" + EscapeSqlLiteral(values[2]) + @"' OR TravelType='*')                AND( TravelGrade  = '" + EscapeSqlLiteral(_dicGC["TravelGrade"].ToString()) + @"' OR TravelGrade='*')                AND( TravelClass ='" + EscapeSqlLiteral(_dicGC["TravelClass"].ToString()) + @"' OR TravelClass='*')                AND StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                AND EndDate >= '" + EscapeSqlLiteral(values[1]) + @"' GROUP BY CostType ";
                
            IEnumerable<Dictionary<string, object>> _ds = db.GetDataDictionaryByQuery(_Qry, ref error);
            if (_ds.Count() > 0) {
                int i = 0;
                // Builds a quoted, comma-separated list: rows with cost types A and B give
                // 'A','B', while a single row gives just 'A'.
                foreach (Dictionary<string, object> da in _ds) {
                    if (i == 0) {
                        _costType = "'" + EscapeSqlLiteral(da["CostType"].ToString()) + "'";
                    } else {
                        _costType = _costType + ",'" + EscapeSqlLiteral(da["CostType"].ToString()) + "'";
                    }
                    i = i + 1;
                }
            }
            // The second query runs only when at least one cost type was found, since an empty IN
            // () list is not valid SQL.
            if (_costType != "") {
                _Qry = @"SELECT * FROM PHRTVCOSTYP WITH ( NOLOCK ) WHERE CostType IN("+ _costType +")";

                IEnumerable<Dictionary<string, object>> _dtc = db.GetDataDictionaryByQuery(_Qry, ref error);

                if (_dtc.Count() > 0) {
                    _rs = _dtc.ToList();
                }
            }
            // Any text left in error after the queries, which are handed it by ref, is raised as
            // an exception instead of returning a partial result.
            if (error != "") {
                throw new Exception(error);
            }
            return _rs;
        }
        /// <summary>
        /// Follows the same path as PDSTVCOSTTYPE but collects the distinct Currency values of the
        /// matching PHRTVTOCOST rules and returns their PHRPYCURR rows.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVCOSTCURR(string _params) {
            List<Dictionary<string, object>> _rs = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config1 = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess2 = new DbAccess(config1.DatabaseType, config1.Server, config1.Database, config1.User, config1.Password);
            List<WhereClause> wc = new List<WhereClause>();

            string error = "";
            string _currency = "";

            string[] values = _params.Split(new char[] { ',' });
            Dictionary<string, object> _dic = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _dicGC = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            if (_dicGC == null) {
                return _rs;
            }

            string _Qry = @" SELECT  Currency        FROM    dbo.PHRTVTOCOST WITH ( NOLOCK )       WHERE   (CompanyID = '" + EscapeSqlLiteral(_dicGC["CompanyID"].ToString()) + @"' OR CompanyID='*')                AND( TravelType = '" + EscapeSqlLiteral(values[2]) + @"' OR TravelType='*')                AND( TravelGrade  = '" + EscapeSqlLiteral(_dicGC["TravelGrade"].ToString()) + @"' OR TravelGrade='*')                AND( TravelClass ='" + EscapeSqlLiteral(_dicGC["TravelClass"].ToString()) + @"' OR TravelClass='*')                AND StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                AND EndDate >= '" + EscapeSqlLiteral(values[1]) + @"' GROUP BY Currency ";
                
            IEnumerable<Dictionary<string, object>> _ds = db.GetDataDictionaryByQuery(_Qry, ref error);
            if (_ds.Count() > 0) {
                int i = 0;
                foreach (Dictionary<string, object> da in _ds) {
                    if (i == 0) {
                        _currency = "'" + EscapeSqlLiteral(da["Currency"].ToString()) + "'";
                    } else {
                        _currency = _currency + ",'" + EscapeSqlLiteral(da["Currency"].ToString()) + "'";
                    }
                    i = i + 1;
                }
            }
            // A currency list such as 'X','Y' is only used when the rule query produced at least
            // one currency.
            if (_currency != "") {
                _Qry = @"SELECT * FROM PHRPYCURR WITH ( NOLOCK ) WHERE Currency IN(" + _currency + ")";

                IEnumerable<Dictionary<string, object>> _dtc = db.GetDataDictionaryByQuery(_Qry, ref error);

                if (_dtc.Count() > 0) {
                    _rs = _dtc.ToList();
                }
            }
            return _rs;
        }
        /// <summary>
        /// Returns the full PHRTVTOCOST rule rows for one currency and cost type, with no second
        /// lookup; values[3] is the currency and values[4] the cost type, so the input needs at
        /// least five parts.
        /// </summary>
        public List<Dictionary<string, object>> PDSTVCOSTRATE(string _params) {
            List<Dictionary<string, object>> _rs = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config1 = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess2 = new DbAccess(config1.DatabaseType, config1.Server, config1.Database, config1.User, config1.Password);
            List<WhereClause> wc = new List<WhereClause>();

            string error = "";

            string[] values = _params.Split(new char[] { ',' });
            Dictionary<string, object> _dic = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _dicGC = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            if (_dicGC == null) {
                return _rs;
            }

            // Unlike the other attributes, Currency and CostType must match exactly here, so a
            // rule with '*' in either of those columns is not returned.
            string _Qry = @" SELECT  *        FROM    dbo.PHRTVTOCOST WITH ( NOLOCK )       WHERE   (CompanyID = '" + EscapeSqlLiteral(_dicGC["CompanyID"].ToString()) + @"' OR CompanyID='*')                AND( Currency = '" + EscapeSqlLiteral(values[3]) + @"')                AND( TravelType = '" + EscapeSqlLiteral(values[2]) + @"' OR TravelType='*')                AND( TravelGrade  = '" + EscapeSqlLiteral(_dicGC["TravelGrade"].ToString()) + @"' OR TravelGrade='*')                AND( TravelClass ='" + EscapeSqlLiteral(_dicGC["TravelClass"].ToString()) + @"' OR TravelClass='*')                AND( CostType ='" + EscapeSqlLiteral(values[4]) + @"' )                AND StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                AND EndDate >= '" + EscapeSqlLiteral(values[1]) + @"'";
                
            IEnumerable<Dictionary<string, object>> _ds = db.GetDataDictionaryByQuery(_Qry, ref error);
            if (_ds.Count() > 0) {
                _rs = _ds.ToList();
            }
            return _rs;
        }
        /// <summary>
        /// Returns the PHRBNMEDTREATTYP rows for the treatment types that the PHRBNMEDTREATPLAF
        /// rules allow for the employee's company and payroll type, area, class and grade on the
        /// given date.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDTREATTYP(string _params) {
            List<Dictionary<string, object>> _rs = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config1 = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess2 = new DbAccess(config1.DatabaseType, config1.Server, config1.Database, config1.User, config1.Password);
            List<WhereClause> wc = new List<WhereClause>();

            string error = "";
            string _treatment = "";

            string[] values = _params.Split(new char[] { ',' });
            Dictionary<string, object> _dic = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _dicGC = GetEmployeeGradeClassMD(_params).FirstOrDefault();

            // Reads the employee's company and payroll attributes from the record with status '01'
            // that is valid on the date in values[1], for the employee ID in values[0]; the LEFT
            // JOIN keeps the employee row even when no PHRPA0003 row exists.
            string _Qry = @" SELECT DISTINCT                   md2.CompanyID,                   md3.PayrollType,                   md3.PayrollArea,                   md3.PayrollClass,                   md3.PayrollGrade           FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )                   LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID           WHERE   md2.EmployeeID = '" + EscapeSqlLiteral(values[0]) + @"'                   AND md2.EmployeeStatus = '01'                   AND md2.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                   AND md2.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"'";

            IEnumerable<Dictionary<string, object>> _empGrade = db.GetDataDictionaryByQuery(_Qry, ref error);
            if (_empGrade.Count() > 0) {
                // Only the first returned row is used, so when several match, the attributes come
                // from whichever row the database returns first.
                Dictionary<string, object> _dataEMPG = _empGrade.FirstOrDefault();
                // Each payroll attribute matches its exact value or a '*' rule row, and GROUP BY
                // gives one row per treatment type allowed on the date.
                _Qry = @" SELECT  DISTINCT TreatmentType      FROM    dbo.PHRBNMEDTREATPLAF AS p WITH ( NOLOCK )      WHERE (p.CompanyID='*' OR p.CompanyID='" + EscapeSqlLiteral(_dataEMPG["CompanyID"]) + @"')      AND (p.PayType='*' OR p.PayType='" + EscapeSqlLiteral(_dataEMPG["PayrollType"]) + @"')      AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlLiteral(_dataEMPG["PayrollArea"]) + @"')      AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlLiteral(_dataEMPG["PayrollClass"]) + @"')      AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlLiteral(_dataEMPG["PayrollGrade"]) + @"')      AND p.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'      AND p.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"'      GROUP BY TreatmentType ";
                        
                IEnumerable<Dictionary<string, object>> _plan = db.GetDataDictionaryByQuery(_Qry, ref error);
                if (_plan.Count() > 0) {
                    int i = 0;
                    foreach (Dictionary<string, object> da in _plan) {
                        if (i == 0) {
                            _treatment = "'" + EscapeSqlLiteral(da["TreatmentType"].ToString()) + "'";
                        } else {
                            _treatment = _treatment + ",'" + EscapeSqlLiteral(da["TreatmentType"].ToString()) + "'";
                        }
                        i = i + 1;
                    }
                    // This query sits inside the Count() > 0 branch, so the IN list always holds
                    // at least one quoted treatment type; the treatment type rows must also be
                    // valid on the same date.
                    _Qry = @" SELECT  *        FROM    dbo.PHRBNMEDTREATTYP AS p WITH ( NOLOCK )        WHERE   TreatmentType IN ( " + _treatment + @" )                AND p.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                AND p.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"' ";
                    IEnumerable<Dictionary<string, object>> _dtc = db.GetDataDictionaryByQuery(_Qry, ref error);

                    if (_dtc.Count() > 0) {
                        _rs = _dtc.ToList();
                    }

                }
            }

            return _rs;
        }
        /// <summary>
        /// Returns the PHRBNMEDFAMCAT rows for the medical families that the PHRBNMEDTREATPLAF
        /// rules allow for the employee on the given date and for one treatment type.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDFAMCAT(string _params) {
            List<Dictionary<string, object>> _rs = new List<Dictionary<string, object>>();

            IDatabase db = DatabaseFactory.Create();
            DataConfigSection config1 = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess2 = new DbAccess(config1.DatabaseType, config1.Server, config1.Database, config1.User, config1.Password);
            List<WhereClause> wc = new List<WhereClause>();

            string error = "";
            string _medicalFamily = "";

            string[] values = _params.Split(new char[] { ',' });
            Dictionary<string, object> _dic = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _dicGC = GetEmployeeGradeClassMD(_params).FirstOrDefault();

            // The same employee lookup as in PDSBNMEDTREATTYP supplies the company and payroll
            // attributes for matching the rules.
            string _Qry = @" SELECT DISTINCT                   md2.CompanyID,                   md3.PayrollType,                   md3.PayrollArea,                   md3.PayrollClass,                   md3.PayrollGrade           FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )                   LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID           WHERE   md2.EmployeeID = '" + EscapeSqlLiteral(values[0]) + @"'                   AND md2.EmployeeStatus = '01'                   AND md2.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                   AND md2.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"'";

            IEnumerable<Dictionary<string, object>> _empGrade = db.GetDataDictionaryByQuery(_Qry, ref error);
            if (_empGrade.Count() > 0) {
                Dictionary<string, object> _dataEMPG = _empGrade.FirstOrDefault();
                // Matches the rules with the same '*' wildcard logic as in PDSBNMEDTREATTYP, but
                // also requires an exact TreatmentType equal to values[2], so the families depend
                // on the chosen treatment.
                _Qry = @" SELECT  DISTINCT MedicalFamily      FROM    dbo.PHRBNMEDTREATPLAF AS p WITH ( NOLOCK )      WHERE (p.CompanyID='*' OR p.CompanyID='" + EscapeSqlLiteral(_dataEMPG["CompanyID"]) + @"')      AND (p.PayType='*' OR p.PayType='" + EscapeSqlLiteral(_dataEMPG["PayrollType"]) + @"')      AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlLiteral(_dataEMPG["PayrollArea"]) + @"')      AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlLiteral(_dataEMPG["PayrollClass"]) + @"')      AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlLiteral(_dataEMPG["PayrollGrade"]) + @"')      AND p.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'      AND p.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"'      AND p.TreatmentType = '" + EscapeSqlLiteral(values[2]) + @"'      GROUP BY MedicalFamily ";
                        
                IEnumerable<Dictionary<string, object>> _plan = db.GetDataDictionaryByQuery(_Qry, ref error);
                if (_plan.Count() > 0) {
                    int i = 0;
                    foreach (Dictionary<string, object> da in _plan) {
                        if (i == 0) {
                            _medicalFamily = "'" + EscapeSqlLiteral(da["MedicalFamily"].ToString()) + "'";
                        } else {
                            _medicalFamily = _medicalFamily + ",'" + EscapeSqlLiteral(da["MedicalFamily"].ToString()) + "'";
                        }
                        i = i + 1;
                    }
                    // Fetches the category rows of the collected families that are valid on the
                    // date; when no family was found this query is skipped and the empty list is
                    // returned.
                    _Qry = @" SELECT  *        FROM    dbo.PHRBNMEDFAMCAT AS p WITH ( NOLOCK )        WHERE   MedicalFamily IN ( " + _medicalFamily + @" )                AND p.StartDate <= '" + EscapeSqlLiteral(values[1]) + @"'                AND p.EndDate >= '" + EscapeSqlLiteral(values[1]) + @"' ";
                    IEnumerable<Dictionary<string, object>> _dtc = db.GetDataDictionaryByQuery(_Qry, ref error);

                    if (_dtc.Count() > 0) {
                        _rs = _dtc.ToList();
                    }

                }
            }

            return _rs;
        }
    }
}
