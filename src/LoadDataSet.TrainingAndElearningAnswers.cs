/*
 * Builds two training data-set queries. The first returns booking rows from PHROM0036, enriched
 * with status, event description, training type, parent object and delivery method, using only
 * rows effective on the current date. The second checks a submitted answer against PHROM0042 and
 * writes the resulting score, the answer and the creator to PHRTRQUESBANK. PDSTR0001 builds raw
 * SQL from two formatted fragments, adds an optional parameterised where clause and runs it
 * through DbAccess. PDSELERCHECKANS works only through IDatabase, with filters built from a
 * comma-separated parameter string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Data.Access;
using System.Configuration;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Core;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    /// <summary>
    /// Query for DataSet
    /// </summary>
    public partial class LoadDataSet
    {
        /// <summary>
        /// Query for PDSTR0001
        /// </summary>
        public List<Dictionary<string, object>> PDSTR0001 (string _params)
        {
            // The IDatabase instance is used here only to turn the caller's filter clauses into
            // SQL text and parameters; the query itself runs through the DbAccess created below.
            IDatabase database = DatabaseFactory.Create();
            List<WhereClause> _queryClause = new List<WhereClause>();
            // The parsed clause list decides later whether a where clause is appended at all: an
            // empty list leaves the query unfiltered.
            _queryClause = DictionaryData.Instance.GetWhereClauseByString(_params);
            string WithNOLOCK = " WITH (nolock)";
            // This section supplies the database type and the connection values passed to
            // DbAccess; if the section is missing, the as-cast yields null and the next line
            // throws.
            DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            string _databasetype = dataConfigSection.DatabaseType;
            if (_databasetype != "SQLServer")
            {
                WithNOLOCK = "";
            }
            string errorMessage = string.Empty;
            StringBuilder _sql = new StringBuilder();
            // Every StartDate/EndDate pair in both fragments is compared with this one value, so
            // each joined or subqueried record must be valid on the day of the call; a record
            // ending yesterday yields NULL columns rather than dropping the booking row.
            string _processing_date = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // This fragment ends with a trailing comma after parent, so it must be followed by the
            // DeliveryMethod fragment below for the select list to be valid SQL; TrainingType is
            // the description of the DT object matched through RelationshipObject.
            string _ssql = string.Format(@" SELECT  *  FROM    ( SELECT    md36.StartDate ,
                                            md36.EndDate ,
                                            om35.Status, 
                                            md36.BookingStatus ,
                                            md36.ObjectClass ,
                                            md36.EmployeeID ,
                                            md36.ObjectID ,
                                            md36.Notes ,
                                          ( SELECT    ObjectDescription
                                              FROM      dbo.PHROM0001
                                              WHERE     ObjectID = RelationshipObject
                                                        AND ObjectClass='DT'
                                                        AND StartDate <= '{0}'                                        
                                                                                AND EndDate >= '{0}'
                                          ) AS TrainingType ,
                                            om1.ObjectDescription AS TrainingEvent,
                                            om2.RelationshipObject AS parent,", _processing_date);
            _sql.Append(_ssql);
            DbParameter[] dbparams = new DbParameter[0];
            DbParameter[] outputparams = new DbParameter[0];
            // The connection is built from the same config section that was read above, so both
            // the query text choices and the connection follow one configuration.
            DbAccess _dbAccess = new DbAccess(dataConfigSection.DatabaseType,
                                              dataConfigSection.Server,
                                              dataConfigSection.Database,
                                              dataConfigSection.User,
                                              dataConfigSection.Password);

            // DeliveryMethod is non-null only when the parent DT object has a current PHROM0028
            // row with method '0002'; om2 is restricted to relationship direction 'B' to class
            // 'DT'.
            _ssql = string.Format(@" (SELECT DeliveryMethod FROM 
                                            PHROM0028 AS md28 WHERE md28.ObjectID = om2.RelationshipObject
                                                                                    AND md28.ObjectClass = om2.RelationshipClass
                                                                                    AND md28.DeliveryMethod = '0002'
                                                                                    AND md28.StartDate <= '{0}'
                                                                                   AND md28.EndDate >= '{0}'
                                                                                   )AS DeliveryMethod
                                   FROM      PHROM0036 AS md36
                                             LEFT JOIN dbo.PHROM0035 AS om35 ON om35.ObjectClass = 'DE'
                                                                                AND om35.ObjectID = md36.ObjectID
                                                                                AND om35.StartDate <= '{0}'
                                                                                       AND om35.EndDate >= '{0}'
                                            LEFT JOIN dbo.PHROM0001 AS om1 ON om1.ObjectClass = 'DE'
                                                                                AND om1.ObjectID = md36.ObjectID
                                                                                AND om1.StartDate <= '{0}'
                                                                                       AND om1.EndDate >= '{0}'
                                            LEFT JOIN dbo.PHROM0002 AS om2 ON om2.ObjectClass = 'DE'
                                                                              AND om2.ObjectID = md36.ObjectID
                                                                                AND om2.RelationshipDirectory = 'B'
                                                                                AND om2.RelationshipClass = 'DT'
                                                                                AND om2.StartDate <= '{0}'
                                                                                AND om2.EndDate >= '{0}'
                ) AS tbl", _processing_date);
            _sql.Append(_ssql);

            // The builder writes the filter text and fills dbparams by reference, so the parameter
            // array passed to the execute call below comes from here; because the inner select is
            // wrapped as tbl, filters apply to its output columns such as EmployeeID or
            // TrainingEvent.
            string _return_Sql = database.ConstructSQLQueryWhereClause(_queryClause, ref dbparams);
            if (_queryClause.Count > 0)
            {
                _sql.Append(_return_Sql);
            }

            //查詢SQL
            var _returnResult = _dbAccess.ExecuteToDictionary(dbparams, ref outputparams, _sql.ToString(), ref errorMessage);
            return _returnResult;
        }
        /// <summary>
        /// PDSELERCHECKANS
        /// </summary>
        /// <param name="_params"></param>
        /// <returns></returns>
        public List<Dictionary<string, object>> PDSELERCHECKANS(string _params)
        {
            // Starts empty so a wrong answer returns an empty list while a correct one returns the
            // matching answer rows.
            List<Dictionary<string, object>> return_ans = new List<Dictionary<string, object>>();
            // Expected field order: 0 answer, 1 sequence, 2 object ID, 3 object class, 4 course, 5
            // divisor, 6 creator, 7 training event; fewer than eight fields throws an
            // IndexOutOfRangeException when a missing index is read.
            String[] _arrParams = _params.Split(',');
            IDatabase database = DatabaseFactory.Create();
            bool _ans = false;
            double score = 0;
            double count = 0;
            List<WhereClause> _queryClause = new List<WhereClause>();
            _queryClause.Add(new WhereClause
            {
                FieldName = "ObjectID",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[2]
            });
            _queryClause.Add(new WhereClause
            {
                FieldName = "ObjectClass",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[3]
            });
            _queryClause.Add(new WhereClause
            {
                FieldName = "Course",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[4]
            });
            _queryClause.Add(new WhereClause
            {
                FieldName = "Sequence",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[1]
            });
            _queryClause.Add(new WhereClause
            {
                FieldName = "OptionAnswer",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[0]
            });
            // A row exists only when all five values match, including the submitted option, which
            // is what marks the answer as correct.
            var _check =database.GetData("PHROM0042", _queryClause);
            if (_check.Count() > 0)
            {
                _ans = true;
                return_ans = _check.ToList();                  
            }
            if (_ans)
            {
                // For a correct answer the score is the reciprocal of field 5, e.g. "4" gives 1 /
                // 4 = 0.25.
                Double.TryParse(_arrParams[5], out count);
                score = 1 / count;
            }
            else
            {
                score = 0;
            }
            // These values are written whether the answer was right or wrong, so a wrong answer
            // overwrites any earlier result with 0.
            List<SolreraDataField> _updateDataFields = new List<SolreraDataField>();

            _updateDataFields.Add(new SolreraDataField()
            {
                FieldName = "ValueResult",
                FieldDataType = DataType.typeNumeric,
                DataValue = score
            });
            _updateDataFields.Add(new SolreraDataField()
            {
                FieldName = "UserAnswer",
                FieldDataType = DataType.typeText,
                DataValue = _arrParams[0]
            });
            // This filter identifies the question row by event, object, class, course and sequence
            // but not by the option, so every answer to the same question updates the same row.
            List<WhereClause> _queryClause2 = new List<WhereClause>();
            _queryClause2.Add(new WhereClause
            {
                FieldName = "TrainingEvent",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[7]
            });
            _queryClause2.Add(new WhereClause
            {
                FieldName = "ObjectID",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[2]
            });
            _queryClause2.Add(new WhereClause
            {
                FieldName = "ObjectClass",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[3]
            });
            _queryClause2.Add(new WhereClause
            {
                FieldName = "Course",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[4]
            });
            _queryClause2.Add(new WhereClause
            {
                FieldName = "Sequence",
                Operator = WhereClauseOperator.Equal,
                TargetValue = _arrParams[1]
            });
            // CreateBy is added after the filter is built but before the update, so it is written
            // together with the score and answer.
            _updateDataFields.Add(new SolreraDataField()
            {
                FieldName = "CreateBy",
                FieldDataType = DataType.typeText,
                DataValue = _arrParams[6]
            });
            database.UpdateData("PHRTRQUESBANK", _updateDataFields, _queryClause2);
         
            // Callers can treat a non-empty result as a correct answer.
            return return_ans;
        }
    }
}
