/*
 * Looks up the medical benefit choices open to one employee for a claim, from a comma-separated
 * parameter string that starts with an employee ID and a date. The claim methods first read the
 * employee's company and payroll type, area, class and grade on that date. They then read
 * PHRBNMEDTREATCOVER rows where each of those columns is either '*' or the employee's value, and
 * use those cover rows to choose treatment types, medical families or cost types that are valid on
 * the date. Every result is a list of column-name dictionaries, and it is empty when any step
 * finds nothing. PDSPAMD1 instead parses the whole string into where clauses and runs a
 * parameterised query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;
using System.Configuration;
using SoldeVex.PriveBex.Service.Data.Contract;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        #region Methods

        #region Private
        /// <summary>
        /// Converts the value to text and doubles each single quote, so the value can sit inside a
        /// quoted SQL literal; for example O'Neil becomes O''Neil. The cover and type queries wrap
        /// every value taken from a row in this call.
        /// </summary>
        private static string EscapeSqlText(object _value)
        {
            return Convert.ToString(_value).Replace("'", "''");
        }
        #endregion

        #region Public
        /// <summary>
        /// Expects parts [0] employee ID, [1] date and [2] claim type. Treatment types come from
        /// PHRBNMEDTREATTYP rows for the claim type. The employee's cover rows narrow them, and the
        /// types valid on the date are kept. A gender rule driven by configuration may then narrow
        /// the list further.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDTREATTYPCLAIM(string _params)
        {
            // The list stays empty, and is returned as is, unless every lookup in the chain finds
            // at least one row.
            List<Dictionary<string, object>> _return = new List<Dictionary<string, object>>();
            string _query = "";
            string _error = "";
            IDatabase _db = DatabaseFactory.Create();
            // If the SolreraDataAccess section is missing or is not a DataConfigSection, "as"
            // gives null and reading its properties on the next line throws.
            DataConfigSection _dataConfig = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess _dbAccess = new DbAccess(_dataConfig.DatabaseType, _dataConfig.Server,
                            _dataConfig.Database, _dataConfig.User, _dataConfig.Password);
            List<WhereClause> _whereClause = new List<WhereClause>();
            string _claimTreatmentType = "";
            string _treatmentType = "";
            // The split does no trimming, so a space after a comma stays in the value. With fewer
            // than two parts, building the first query throws IndexOutOfRangeException.
            string[] _param = _params.Split(',');
            // Quote-doubled copies go into hand-built SQL text. The raw _param values are used as
            // WhereClause targets for GetData.
            string[] _sqlParam = _param.Select(_p => _p.Replace("'", "''")).ToArray();
            Dictionary<string, object> _employeeinfo = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _employeeinfomd = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            // Picks the company and payroll fields of the employee with status '01' whose
            // PHRPA0002 row covers the date, so StartDate <= date <= EndDate. Because of the LEFT
            // JOIN, the payroll fields are null when there is no PHRPA0003 row, and EscapeSqlText
            // turns them into empty strings later.
            _query = @" SELECT DISTINCT 
                        md2.CompanyID,
                        md3.PayrollType,
                        md3.PayrollArea,
                        md3.PayrollClass,
                        md3.PayrollGrade
                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                        LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID
                WHERE   md2.EmployeeID = '" + _sqlParam[0] + @"'
                        AND md2.EmployeeStatus = '01'
                        AND md2.StartDate <= '" + _sqlParam[1] + @"'
                        AND md2.EndDate >= '" + _sqlParam[1] + @"'";

            var _employee = _db.GetDataDictionaryByQuery(_query, ref _error);
            // When the employee is not found for the date, every later step is skipped and an
            // empty list is returned.
            if (_employee.Count() > 0)
            {
                // The same clause list is reused for each GetData call, so it must be cleared
                // before new conditions are added.
                _whereClause.Clear();
                _whereClause.Add(new WhereClause()
                {
                    FieldName = "ClaimType",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = _param[2]
                });
                // Every treatment type linked to the claim type in part [2], with no date filter
                // at this step.
                var _claimTreatments = _db.GetData("PHRBNMEDTREATTYP", _whereClause);
                if (_claimTreatments.Count() > 0)
                {
                    _claimTreatmentType = "";
                    int _index = 0;
                    // Builds a quoted, comma-joined list for an SQL IN clause. For example, rows
                    // with A and B give 'A','B'. Repeated values are kept, and IN ignores them.
                    foreach (var _r in _claimTreatments)
                    {
                        if (_index == 0)
                            _claimTreatmentType = "'" + EscapeSqlText(_r["TreatmentType"].ToString()) + "'";
                        else
                            _claimTreatmentType = _claimTreatmentType + ",'" + EscapeSqlText(_r["TreatmentType"].ToString()) + "'";
                        _index++;
                    }
                    // Only the first employee row is used. If DISTINCT returns several payroll
                    // combinations, the rest play no part.
                    var _empinfo = _employee.FirstOrDefault();
                    // A '*' in any cover column matches every employee. For example, a row with
                    // CompanyID '*' and PayGrade 'G1' applies to any company but only to grade G1.
                    // The rows are also limited to the claim's treatment types.
                    _query = @"SELECT  *
        FROM    dbo.PHRBNMEDTREATCOVER AS p WITH ( NOLOCK )
        WHERE   ( p.CompanyID = '*'
                  OR p.CompanyID = '" + EscapeSqlText(_empinfo["CompanyID"]) + @"'
                )
                AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlText(_empinfo["PayrollArea"]) + @"')
                AND (p.PayType ='*' OR p.PayType ='" + EscapeSqlText(_empinfo["PayrollType"]) + @"')
                AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlText(_empinfo["PayrollClass"]) + @"')
                AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlText(_empinfo["PayrollGrade"]) + @"')
                AND (p.TreatmentType IN (" + _claimTreatmentType + "))";
                    var _listcover = _db.GetDataDictionaryByQuery(_query, ref _error);
                    if (_listcover.Count() > 0)
                    {
                        _treatmentType = "";
                        _index = 0;
                        // The treatment types that survived the cover match are gathered the same
                        // way as in the first list.
                        foreach (var _t in _listcover)
                        {
                            if (_index == 0) _treatmentType = "'" + EscapeSqlText(_t["TreatmentType"].ToString()) + "'";
                            else _treatmentType = _treatmentType + ",'" + EscapeSqlText(_t["TreatmentType"].ToString()) + "'";
                            _index++;
                        }
                        // Keeps only the treatment type rows whose StartDate and EndDate include
                        // the claim date. These rows become the result.
                        _query = @" SELECT  *
        FROM    dbo.PHRBNMEDTREATTYP AS p WITH ( NOLOCK )
        WHERE   TreatmentType IN ( " + _treatmentType + @" )
                AND p.StartDate <= '" + _sqlParam[1] + @"'
                AND p.EndDate >= '" + _sqlParam[1] + @"' ";
                        var _type = _db.GetDataDictionaryByQuery(_query, ref _error);
                        if (_type.Count() > 0)
                        {
                            _return = _type.ToList();
                        }
                    }
                }
            }
            // The gender rule is looked at only when there is a non-empty list to narrow.
            if (_return.Count() > 0)
            {
                bool _isgender = false;
                _whereClause.Clear();
                _whereClause.Add(new WhereClause()
                {
                    FieldName = "ConfigName",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = "MEDCEKGENDER"
                });
                _whereClause.Add(new WhereClause()
                {
                    FieldName = "Active",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = "1"
                });
                // Without an active MEDCEKGENDER config row the rule is off. The check ignores case,
                // so "True" and "TRUE" also switch the rule on.
                string _value1 = Convert.ToString(_db.GetData("PCMEPAPPCONFIG", _whereClause).FirstOrDefault()?["Value"]);
                if (_value1.ToLower() == "true")
                {
                    _isgender = true;
                }
                if (_isgender)
                {
                    _whereClause.Clear();
                    _whereClause.Add(new WhereClause()
                    {
                        FieldName = "Parameter",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "BNTREATMELAHIRKAN"
                    });
                    // The date bounds use the raw date from part [1]. The row must have started on
                    // or before the claim date and end on or after it.
                    _whereClause.Add(new WhereClause()
                    {
                        FieldName = "StartDate",
                        Operator = WhereClauseOperator.LessThanOrEqual,
                        TargetValue = _param[1]
                    });
                    _whereClause.Add(new WhereClause()
                    {
                        FieldName = "EndDate",
                        Operator = WhereClauseOperator.GreaterThanOrEqual,
                        TargetValue = _param[1]
                    });
                    // The Value1 of the BNTREATMELAHIRKAN row valid on the claim date names the
                    // treatment type the rule concerns. Without such a row, or if Value1 is empty,
                    // the list is returned unchanged.
                    string _value2 = Convert.ToString(_db.GetData("PCMEPGENPARAM", _whereClause).FirstOrDefault()?["Value1"]);
                    string _birthGender = "";
                    // Convert.ToString on a missing value gives an empty string, so this test is
                    // what switches the rule off when there is no such parameter row.
                    if (_value2 != null && _value2 != "")
                    {
                        string _birthTreatmentType = _value2;
                        _whereClause.Clear();
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "Parameter",
                            Operator = WhereClauseOperator.Equal,
                            TargetValue = "BNGENDERMELAHIRKAN"
                        });
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "StartDate",
                            Operator = WhereClauseOperator.LessThanOrEqual,
                            TargetValue = _param[1]
                        });
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "EndDate",
                            Operator = WhereClauseOperator.GreaterThanOrEqual,
                            TargetValue = _param[1]
                        });
                        // The gender that triggers the rule comes from the BNGENDERMELAHIRKAN row
                        // valid on the claim date. It is empty when no row matches.
                        _birthGender = Convert.ToString(_db.GetData("PCMEPGENPARAM", _whereClause).FirstOrDefault()?["Value1"]);
                        _whereClause.Clear();
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "EmployeeID",
                            Operator = WhereClauseOperator.Equal,
                            TargetValue = _param[0]
                        });
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "StartDate",
                            Operator = WhereClauseOperator.LessThanOrEqual,
                            TargetValue = _param[1]
                        });
                        _whereClause.Add(new WhereClause()
                        {
                            FieldName = "EndDate",
                            Operator = WhereClauseOperator.GreaterThanOrEqual,
                            TargetValue = _param[1]
                        });
                        // Only the first PHRPA0001 row valid on the claim date gives the gender;
                        // without one the gender is empty.
                        var _empdata = _db.GetData("PHRPA0001", _whereClause);
                        string _gender = Convert.ToString(_empdata.FirstOrDefault()?["Gender"]);
                        // The comparison is exact and case-sensitive. If the parameter gives "X"
                        // and the employee's gender is "X", only rows whose TreatmentType equals
                        // the configured type are kept. If that type was not in the list, the
                        // result becomes empty. When both genders are empty they still count as
                        // equal, and the filter applies. For any other gender the list is
                        // unchanged.
                        if (_gender == _birthGender)
                        {
                            var _filter = from t in _return
                                          where t["TreatmentType"].ToString() == _birthTreatmentType
                                          select t;
                            _return = _filter.ToList();
                        }

                    }

                }
            }
            return _return;
        }
        /// <summary>
        /// Expects parts [0] employee ID, [1] date and [2] treatment type. The method returns the
        /// medical family categories that are valid on the date and that the employee's cover rows
        /// link to that treatment type. A missing part [2] throws only when the query is built, and
        /// only if the employee is found.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDFAMCATCLAIM(string _params)
        {
            List<Dictionary<string, object>> _return = new List<Dictionary<string, object>>();
            string _query = "";
            string _error = "";
            IDatabase _db = DatabaseFactory.Create();
            DataConfigSection _dataConfig = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess _dbAccess = new DbAccess(_dataConfig.DatabaseType, _dataConfig.Server,
                            _dataConfig.Database, _dataConfig.User, _dataConfig.Password);
            List<WhereClause> _whereClause = new List<WhereClause>();
            string _medicalFamily = "";
            string[] _param = _params.Split(',');
            string[] _sqlParam = _param.Select(_p => _p.Replace("'", "''")).ToArray();
            Dictionary<string, object> _employeeinfo = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _employeeinfomd = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            _query = @" SELECT DISTINCT 
                        md2.CompanyID,
                        md3.PayrollType,
                        md3.PayrollArea,
                        md3.PayrollClass,
                        md3.PayrollGrade
                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                        LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID
                WHERE   md2.EmployeeID = '" + _sqlParam[0] + @"'
                        AND md2.EmployeeStatus = '01'
                        AND md2.StartDate <= '" + _sqlParam[1] + @"'
                        AND md2.EndDate >= '" + _sqlParam[1] + @"'";

            var _employee = _db.GetDataDictionaryByQuery(_query, ref _error);
            if (_employee.Count() > 0)
            {
                var _empinfo = _employee.FirstOrDefault();
                // Uses the same wildcard cover match as the treatment-type lookup, but against the
                // single treatment type from part [2] in place of a list built from rows.
                _query = @"SELECT  *
        FROM    dbo.PHRBNMEDTREATCOVER AS p WITH ( NOLOCK )
        WHERE   ( p.CompanyID = '*'
                  OR p.CompanyID = '" + EscapeSqlText(_empinfo["CompanyID"]) + @"'
                )
                AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlText(_empinfo["PayrollArea"]) + @"')
                AND (p.PayType ='*' OR p.PayType ='" + EscapeSqlText(_empinfo["PayrollType"]) + @"')
                AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlText(_empinfo["PayrollClass"]) + @"')
                AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlText(_empinfo["PayrollGrade"]) + @"')
                AND (p.TreatmentType IN ('" + _sqlParam[2] + "'))";
                var _listcover = _db.GetDataDictionaryByQuery(_query, ref _error);
                if (_listcover.Count() > 0)
                {
                    int _index = 0;
                    // Collects the MedicalFamily of each matching cover row into a quoted list for
                    // the next IN clause, for example 'F1','F2'.
                    foreach (var _t in _listcover)
                    {
                        if (_index == 0) _medicalFamily = "'" + EscapeSqlText(_t["MedicalFamily"].ToString()) + "'";
                        else _medicalFamily = _medicalFamily + ",'" + EscapeSqlText(_t["MedicalFamily"].ToString()) + "'";
                        _index++;
                    }
                    // Keeps the PHRBNMEDFAMCAT rows for those families whose date range includes
                    // the claim date.
                    _query = @" SELECT  *
        FROM    dbo.PHRBNMEDFAMCAT AS p WITH ( NOLOCK )
        WHERE   MedicalFamily IN ( " + _medicalFamily + @" )
                AND p.StartDate <= '" + _sqlParam[1] + @"'
                AND p.EndDate >= '" + _sqlParam[1] + @"' ";
                    var _type = _db.GetDataDictionaryByQuery(_query, ref _error);
                    if (_type.Count() > 0)
                    {
                        _return = _type.ToList();
                    }
                }
            }
            return _return;
        }
        /// <summary>
        /// Returns each PHRPA0001 FullName, under the column name Name, for rows that match the
        /// conditions parsed from the whole parameter string. The values travel as DbParameter
        /// objects, not inside the SQL text.
        /// </summary>
        public List<Dictionary<string, object>> PDSPAMD1(string _params)
        {
            List<Dictionary<string, object>> _result = new List<Dictionary<string, object>>();
            IDatabase _db = DatabaseFactory.Create();
            DataConfigSection _dataConfig = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess _dbAccess = new DbAccess(_dataConfig.DatabaseType, _dataConfig.Server,
                            _dataConfig.Database, _dataConfig.User, _dataConfig.Password);
            List<WhereClause> _whereClause = new List<WhereClause>();
            // The inner SELECT lets a WHERE clause appended after the alias filter on any
            // PHRPA0001 column.
            string _sql = @" SELECT FullName AS Name  from (SELECT * FROM dbo.PHRPA0001 WITH (NOLOCK) ) as tbl";
            DbParameter[] _sqlParameter = new DbParameter[0];
            DbParameter[] _localparams = new DbParameter[0];
            _whereClause = DictionaryData.Instance.GetWhereClauseByString(_params);
            // Fills _sqlParameter through ref with the parameters that the returned clause text
            // refers to. The two must be used together.
            string _where = _db.ConstructSQLQueryWhereClause(_whereClause, ref _sqlParameter);
            StringBuilder _queryBuilder = new StringBuilder();
            _queryBuilder.Append(_sql);

            // When parsing gives no conditions, nothing is appended and every name in the table is
            // returned.
            if (_whereClause.Count() > 0)
            {
                _queryBuilder.Append(_where);
            }
            string _error = "";
            // Runs through DbAccess built from the config section. _localparams is passed by ref
            // and is not read afterwards.
            _result = _dbAccess.ExecuteToDictionary(_sqlParameter, ref _localparams, _queryBuilder.ToString(), ref _error);
            return _result;
        }
        /// <summary>
        /// Expects parts [0] employee ID, [1] date, [2] treatment type and [3] medical family. The
        /// method returns the cost type rows valid on the date for the cover rows that match the
        /// employee and both codes. A missing part [3] throws only once the employee is found.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDCOSTYPCLAIM(string _params)
        {
            List<Dictionary<string, object>> _return = new List<Dictionary<string, object>>();
            string _query = "";
            string _error = "";
            IDatabase _db = DatabaseFactory.Create();
            DataConfigSection _dataConfig = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess _dbAccess = new DbAccess(_dataConfig.DatabaseType, _dataConfig.Server,
                            _dataConfig.Database, _dataConfig.User, _dataConfig.Password);
            List<WhereClause> _whereClause = new List<WhereClause>();
            string _costType = "";
            string[] _param = _params.Split(',');
            string[] _sqlParam = _param.Select(_p => _p.Replace("'", "''")).ToArray();
            Dictionary<string, object> _employeeinfo = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _employeeinfomd = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            _query = @" SELECT DISTINCT 
                        md2.CompanyID,
                        md3.PayrollType,
                        md3.PayrollArea,
                        md3.PayrollClass,
                        md3.PayrollGrade
                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                        LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID
                WHERE   md2.EmployeeID = '" + _sqlParam[0] + @"'
                        AND md2.EmployeeStatus = '01'
                        AND md2.StartDate <= '" + _sqlParam[1] + @"'
                        AND md2.EndDate >= '" + _sqlParam[1] + @"'";

            var _employee = _db.GetDataDictionaryByQuery(_query, ref _error);
            if (_employee.Count() > 0)
            {
                var _empinfo = _employee.FirstOrDefault();
                // Matches the cover rows on both the treatment type and the medical family, each
                // as a single quoted value inside IN.
                _query = @"SELECT  *
        FROM    dbo.PHRBNMEDTREATCOVER AS p WITH ( NOLOCK )
        WHERE   ( p.CompanyID = '*'
                  OR p.CompanyID = '" + EscapeSqlText(_empinfo["CompanyID"]) + @"'
                )
                AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlText(_empinfo["PayrollArea"]) + @"')
                AND (p.PayType ='*' OR p.PayType ='" + EscapeSqlText(_empinfo["PayrollType"]) + @"')
                AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlText(_empinfo["PayrollClass"]) + @"')
                AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlText(_empinfo["PayrollGrade"]) + @"')
                AND (p.TreatmentType IN ('" + _sqlParam[2] + @"'))
               AND (p.MedicalFamily IN ('" + _sqlParam[3] + "'))";
                var _listcover = _db.GetDataDictionaryByQuery(_query, ref _error);
                if (_listcover.Count() > 0)
                {
                    int _index = 0;
                    // Collects the CostType of every matching cover row, e.g. 'C1','C2'.
                    foreach (var _t in _listcover)
                    {
                        if (_index == 0) _costType = "'" + EscapeSqlText(_t["CostType"].ToString()) + "'";
                        else _costType = _costType + ",'" + EscapeSqlText(_t["CostType"].ToString()) + "'";
                        _index++;
                    }
                    // Keeps the PHRBNMEDCOSTYP rows for the collected cost types whose date range
                    // includes the claim date.
                    _query = @" SELECT  *
        FROM    dbo.PHRBNMEDCOSTYP AS p WITH ( NOLOCK )
        WHERE   CostType IN ( " + _costType + @" )
                AND p.StartDate <= '" + _sqlParam[1] + @"'
                AND p.EndDate >= '" + _sqlParam[1] + @"' ";
                    var _type = _db.GetDataDictionaryByQuery(_query, ref _error);
                    if (_type.Count() > 0)
                    {
                        _return = _type.ToList();
                    }
                }
            }
            return _return;
        }

        /// <summary>
        /// Returns the raw cover rows for a treatment type [2] and medical family [3] for the
        /// employee on date [1]. An empty list is returned if the employee is not found.
        /// </summary>
        public List<Dictionary<string, object>> PDSBNMEDTREATCOVER(string _params)
        {
            List<Dictionary<string, object>> _return = new List<Dictionary<string, object>>();
            string _query = "";
            string _error = "";
            IDatabase _db = DatabaseFactory.Create();
            DataConfigSection _dataConfig = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess _dbAccess = new DbAccess(_dataConfig.DatabaseType, _dataConfig.Server,
                            _dataConfig.Database, _dataConfig.User, _dataConfig.Password);
            List<WhereClause> _whereClause = new List<WhereClause>();
            string _medicalFamily = "";
            string[] _param = _params.Split(',');
            string[] _sqlParam = _param.Select(_p => _p.Replace("'", "''")).ToArray();
            Dictionary<string, object> _employeeinfo = GetEmployeeGradeClass(_params).FirstOrDefault();
            Dictionary<string, object> _employeeinfomd = GetEmployeeGradeClassMD(_params).FirstOrDefault();
            _query = @" SELECT DISTINCT 
                        md2.CompanyID,
                        md3.PayrollType,
                        md3.PayrollArea,
                        md3.PayrollClass,
                        md3.PayrollGrade
                FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )
                        LEFT JOIN dbo.PHRPA0003 AS md3 WITH ( NOLOCK ) ON md2.EmployeeID = md3.EmployeeID
                WHERE   md2.EmployeeID = '" + _sqlParam[0] + @"'
                        AND md2.EmployeeStatus = '01'
                        AND md2.StartDate <= '" + _sqlParam[1] + @"'
                        AND md2.EndDate >= '" + _sqlParam[1] + @"'";

            var _employee = _db.GetDataDictionaryByQuery(_query, ref _error);
            // The null test does the same job as the Count checks in the other methods: no
            // employee row for the date means an empty list.
            var _empinfo = _employee.FirstOrDefault();
            if (_empinfo == null)
                return _return;
            // Unlike the other methods, the cover rows are the final result. Cover rows have no
            // date filter here, so only the employee lookup depends on the date.
            _query = @"SELECT  *
        FROM    dbo.PHRBNMEDTREATCOVER AS p WITH ( NOLOCK )
        WHERE   ( p.CompanyID = '*'
                  OR p.CompanyID = '" + EscapeSqlText(_empinfo["CompanyID"]) + @"'
                )
                AND (p.PayArea='*' OR p.PayArea='" + EscapeSqlText(_empinfo["PayrollArea"]) + @"')
                AND (p.PayType ='*' OR p.PayType ='" + EscapeSqlText(_empinfo["PayrollType"]) + @"')
                AND (p.PayClass='*' OR p.PayClass='" + EscapeSqlText(_empinfo["PayrollClass"]) + @"')
                AND (p.PayGrade='*' OR p.PayGrade='" + EscapeSqlText(_empinfo["PayrollGrade"]) + @"')
                AND (p.TreatmentType IN ('" + _sqlParam[2] + @"'))
               AND (p.MedicalFamily IN ('" + _sqlParam[3] + "'))";
            var _treatmentcover = _db.GetDataDictionaryByQuery(_query, ref _error);
            // Returns whatever cover rows match, even none, as a new list.
            return _treatmentcover.ToList();

        }
        #endregion
        #endregion

    }
}
