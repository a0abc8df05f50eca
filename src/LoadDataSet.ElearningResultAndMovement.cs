/*
 * Serves e-learning exam results, training resources and movement lookups as lists of row
 * dictionaries, each method taking a single parameter string. One method grades a finished exam:
 * it sums and clears the stored answer values, closes the employee's open timer, moves the log's
 * last sequence forward, and writes the score and a pass or fail result to the current course
 * attendance row. Two methods run a fixed resource query and append a where clause parsed from the
 * parameter string. Two list movement reasons or employee areas valid today, optionally filtered
 * by the raw parameter value. Each method opens its own database handle and no state is shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Data.Element;
using System.IO;
using System.Configuration;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA
{
    public partial class LoadDataSet
    {
        /// <summary>
        /// Returns one dictionary in a list. It holds "NilaiUjian" (the scaled score) on success,
        /// "HasiliUjian" ("Pass" or "Failed") when a matching pass mark is found, or "Error" when
        /// the query fails or no open timer exists. The clauses parsed from _params must include
        /// CreateBy, Course, DT, TrainingEvent, StartExam and LasSeq. If one is missing,
        /// FirstOrDefault returns null and reading TargetValue throws before the try block, so the
        /// caller gets an exception and no dictionary.
        /// </summary>
        public List<Dictionary<string, object>> PDSPELERCALRES(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string errMsg = "";

            #region query
            decimal totalNilaiSoal = 0;

            string ValueResult = "";
            decimal dblValueResult = 0;
            List<Dictionary<string, object>> listret = new List<Dictionary<string, object>>();
            Dictionary<string, object> retNilai = new Dictionary<string, object>();

            List<WhereClause> lstWhereClause = new List<WhereClause>();
            // The CreateBy value is the user name, and it is resolved to an employee ID through
            // SUSERGENERALDATA. If no user row matches, the indexer on the null result throws.
            lstWhereClause = DictionaryData.Instance.GetWhereClauseByString(_params);
            List<WhereClause> lstWhereClauseSUser = new List<WhereClause>();
            string strUserName = lstWhereClause.Where(x => x.FieldName == "CreateBy").FirstOrDefault().TargetValue.ToString();

            lstWhereClauseSUser.Add(new WhereClause()
            {
                FieldName = "UserName",
                Operator = WhereClauseOperator.Equal,
                TargetValue = strUserName
            });
            
            string employeeID = db.GetData("SUSERGENERALDATA", lstWhereClauseSUser).FirstOrDefault()["EmployeeID"].ToString();
            
            lstWhereClause.Clear();
            // Parsing again gives a fresh clause list for reading the exam fields and for building
            // the answer-bank filter.
            lstWhereClause = DictionaryData.Instance.GetWhereClauseByString(_params);

            string strCourse = lstWhereClause.Where(x => x.FieldName == "Course").FirstOrDefault().TargetValue.ToString();            
            string strTrainingType = lstWhereClause.Where(x => x.FieldName == "DT").FirstOrDefault().TargetValue.ToString();            
            string strTrainingEvent = lstWhereClause.Where(x => x.FieldName == "TrainingEvent").FirstOrDefault().TargetValue.ToString();
            
            string strTimeStart = lstWhereClause.Where(x => x.FieldName == "StartExam").FirstOrDefault().TargetValue.ToString();            
            string strLasSeq = lstWhereClause.Where(x => x.FieldName == "LasSeq").FirstOrDefault().TargetValue.ToString();
            
            // Removes the fields that are not answer-bank columns, so the PHRTRQUESBANK filter is
            // left with Course, CreateBy and any other clauses the caller passed. EmployeeID is
            // dropped as well, so a caller-supplied value never reaches this query.
            lstWhereClause = lstWhereClause.Where(x => x.FieldName != "EmployeeID").ToList();
            lstWhereClause = lstWhereClause.Where(x => x.FieldName != "DT").ToList();
            
            lstWhereClause = lstWhereClause.Where(x => x.FieldName != "TrainingEvent").ToList();
            lstWhereClause = lstWhereClause.Where(x => x.FieldName != "StartExam").ToList();
            lstWhereClause = lstWhereClause.Where(x => x.FieldName != "LasSeq").ToList();

            IEnumerable<Dictionary<string, object>> listdata;
            try
            {
                if (!String.IsNullOrEmpty(errMsg))
                {
                    retNilai.Add("Error", errMsg);
                }
                else
                {
                    // Each matching answer row contributes its ValueResult. Text that does not
                    // parse adds 0, because TryParse sets the out value to 0 on failure.
                    listdata = db.GetData("PHRTRQUESBANK", lstWhereClause);

                    if (listdata.Count() > 0)
                    {
                        foreach (Dictionary<string, object> chkItem in listdata)
                        {
                            if (chkItem.ContainsKey("ValueResult"))
                            {
                                ValueResult = chkItem["ValueResult"].ToString();
                                Decimal.TryParse(ValueResult, out dblValueResult);
                                totalNilaiSoal += dblValueResult;
                            }
                        }
                        // The sum is scaled by 100. For example, values 0.2, 0.3 and 0.5 sum to
                        // 1.0, giving a score of 100.
                        totalNilaiSoal = totalNilaiSoal * 100;
                        // The answer rows are deleted once summed. A repeated call with the same
                        // filter finds none and scores 0.
                        db.DeleteData("PHRTRQUESBANK", lstWhereClause);
                    }
                    else
                    {
                        totalNilaiSoal = 0;
                    }
                    retNilai.Add("NilaiUjian", totalNilaiSoal);
                }
            }
            catch (Exception e)
            {
                // A failure in the query or the delete is reported under "Error", and the whole
                // update region below is skipped.
                retNilai.Add("Error", e.Message);
            }
            #endregion            

            #region Update            
            if (!retNilai.ContainsKey("Error"))
            {
                List<SolreraDataField> NewDataField = new List<SolreraDataField>();
                
                // The timer filter reuses the answer-bank filter without CreateBy, then adds the
                // employee and CourseType "E". Course and any other leftover clauses still apply.
                List<WhereClause> whereClauseNew = lstWhereClause.Where(x => x.FieldName != "CreateBy").ToList();

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "EmployeeID",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = employeeID
                });

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "CourseType",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = "E"
                });
                var timers = db.GetData("PHRTRTIMER", whereClauseNew);
                // A timer counts as open when its Status is anything other than "F". Only the
                // first open one is closed.
                var openTimers = timers.Where(x => x["Status"].ToString() != "F");
                var openTimer = openTimers.FirstOrDefault();
                // Returning here leaves "NilaiUjian" and "Error" side by side in the result. The
                // answer rows have already been deleted by this point.
                if (openTimer == null)
                {
                    retNilai.Add("Error", "No unfinished timer of the course for the employee");
                    listret.Add(retNilai);
                    return listret;
                }

                // Adding the timer's ID limits the update to that one row, even when the other
                // clauses match several timers.
                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "ID",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = openTimer["ID"].ToString()
                });

                #region cektime

                string strDateTimeNow = DateConverter.Instance.DatetimeToDateStrDB14(DateTime.Now);

                // Setting Status to "F" closes the timer, so a later call will not pick it up as
                // open. TimeStart comes from the caller's StartExam value, and TimeEnd is the
                // current time from DatetimeToDateStrDB14.
                NewDataField.Add(new SolreraDataField()
                {
                    FieldName = "Status",
                    FieldDataType = DataType.String,
                    DataValue = "F"
                });
                NewDataField.Add(new SolreraDataField()
                {
                    FieldName = "TimeStart",
                    FieldDataType = DataType.String,
                    DataValue = strTimeStart
                });
                NewDataField.Add(new SolreraDataField()
                {
                    FieldName = "TimeEnd",
                    FieldDataType = DataType.String,
                    DataValue = strDateTimeNow
                });
                NewDataField.Add(new SolreraDataField()
                {
                    FieldName = "Score",
                    FieldDataType = DataType.Double,
                    DataValue = totalNilaiSoal
                });
                db.UpdateData("PHRTRTIMER", NewDataField, whereClauseNew);

                // Update training elearning
                whereClauseNew.Clear();
                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "TrainingType",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = strTrainingType
                });
                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "EmployeeID",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = employeeID
                });
                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "TrainingEvent",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = strTrainingEvent
                });

                var getData = db.GetData("PHRELERLOG", whereClauseNew);
                if (getData.Count() > 0)
                {
                    // Only the first matching log row is updated. The key is removed before it is
                    // added because Dictionary.Add throws on an existing key.
                    var listelearning = getData.FirstOrDefault();
                    listelearning.Remove("LastSequence");
                    listelearning.Add("LastSequence", strLasSeq);

                    // The row is saved as the single update row of a data table loaded with the
                    // PHRELERLOG structure.
                    SolreraDataTable dataTable = new SolreraDataTable(db, "PHRELERLOG");
                    var tableStructure = db.GetTableStructure("PHRELERLOG").ToList();
                    dataTable.FieldStructure = tableStructure;

                    List<Dictionary<string, object>> dtrc = new List<Dictionary<string, object>>();
                    dtrc.Add(listelearning);

                    dataTable.UpdateDataRows = dtrc;
                    dataTable.Save();
                }

                #endregion  end update elrn-timer

                #region update pretest/posttest

                // Today's date from DatetimeToDateStrDB8 is used below as StartDate <= today <=
                // EndDate. This keeps only records valid on the current day.
                string strDate8 = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

                whereClauseNew.Clear();

                // Looks up the employee's attendance row for this training event with ObjectClass
                // "DE", valid today. When none matches, no pretest or posttest result is written
                // and "HasiliUjian" is not set.
                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "ObjectID",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = strTrainingEvent
                });

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "EmployeeID",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = employeeID
                });

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "ObjectClass",
                    Operator = WhereClauseOperator.Equal,
                    TargetValue = "DE"
                });

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "StartDate",
                    Operator = WhereClauseOperator.EqualsLessThan,
                    TargetValue = strDate8
                });

                whereClauseNew.Add(new WhereClause()
                {
                    FieldName = "EndDate",
                    Operator = WhereClauseOperator.EqualsMoreThan,
                    TargetValue = strDate8
                });

                var getDtc = db.GetData("PHROM0036", whereClauseNew);
                if (getDtc.Count() > 0)
                {
                    var listOMCourseAttendance = getDtc.FirstOrDefault();

                    // lstWhereClause is no longer needed as a filter, so it is reused to find the
                    // course test (PHROM0042) for the training type and course.
                    lstWhereClause.Clear();

                    lstWhereClause.Add(new WhereClause()
                    {
                        FieldName = "ObjectID",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = strTrainingType
                    });
                    lstWhereClause.Add(new WhereClause()
                    {
                        FieldName = "Course",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = strCourse
                    });
                    lstWhereClause.Add(new WhereClause()
                    {
                        FieldName = "StartDate",
                        Operator = WhereClauseOperator.EqualsLessThan,
                        TargetValue = strDate8
                    });
                    lstWhereClause.Add(new WhereClause()
                    {
                        FieldName = "EndDate",
                        Operator = WhereClauseOperator.EqualsMoreThan,
                        TargetValue = strDate8
                    });

                    var getCourseTest = db.GetData("PHROM0042", lstWhereClause);
                    whereClauseNew.Clear();
                    whereClauseNew.Add(new WhereClause()
                    {
                        FieldName = "Parameter",
                        Operator = WhereClauseOperator.Equal,
                        TargetValue = "ELERTESTTYPE"
                    });
                    // The ELERTESTTYPE general parameter supplies the codes to compare with the
                    // course's TestType. Value1 marks a pretest and Value2 marks a posttest.
                    var getTestTypeParam = db.GetData("PCMEPGENPARAM", whereClauseNew);

                    // Both lookups must return rows, or the attendance row is left unsaved.
                    if (getTestTypeParam.Count() > 0 && getCourseTest.Count() > 0)
                    {
                        var testTypeParam = getTestTypeParam.FirstOrDefault();
                        string preTestType = testTypeParam["Value1"].ToString();
                        string postTestType = testTypeParam["Value2"].ToString();

                        string testType = getCourseTest.FirstOrDefault()["TestType"].ToString();
                        // A pretest stores the score in PreTest and reports pass or fail against
                        // MinimumPassingScore from PHROM0041. It does not change the attendance
                        // Status.
                        if (testType == preTestType) //pretest
                        {
                            listOMCourseAttendance.Remove("PreTest");
                            listOMCourseAttendance.Add("PreTest", totalNilaiSoal);
                            whereClauseNew.Clear();

                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "ObjectID",
                                Operator = WhereClauseOperator.Equal,
                                TargetValue = strTrainingType
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "StartDate",
                                Operator = WhereClauseOperator.EqualsLessThan,
                                TargetValue = strDate8
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "EndDate",
                                Operator = WhereClauseOperator.EqualsMoreThan,
                                TargetValue = strDate8
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "Course",
                                Operator = WhereClauseOperator.Equal,
                                TargetValue = strCourse
                            });

                            var getOMTestResults = db.GetData("PHROM0041", whereClauseNew);
                            if (getOMTestResults.Count() > 0)
                            {
                                decimal minPassingScore = 0;
                                // If the pass mark does not parse, it stays 0, so any score of 0
                                // or more passes.
                                Decimal.TryParse(getOMTestResults.FirstOrDefault()["MinimumPassingScore"].ToString(), out minPassingScore);
                                if (totalNilaiSoal >= minPassingScore)
                                {
                                    retNilai.Add("HasiliUjian", "Pass");
                                }
                                else
                                {
                                    retNilai.Add("HasiliUjian", "Failed");
                                }
                            }
                        }//end pretest
                        // A posttest stores PostTest and also sets Status to "01" on a pass or
                        // "02" on a fail. For example, a score of 80 against a pass mark of 75
                        // gives "01" and "Pass".
                        if (testType == postTestType)
                        {
                            listOMCourseAttendance.Remove("PostTest");
                            listOMCourseAttendance.Add("PostTest", totalNilaiSoal);
                            whereClauseNew.Clear();

                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "ObjectID",
                                Operator = WhereClauseOperator.Equal,
                                TargetValue = strTrainingType
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "StartDate",
                                Operator = WhereClauseOperator.EqualsLessThan,
                                TargetValue = strDate8
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "EndDate",
                                Operator = WhereClauseOperator.EqualsMoreThan,
                                TargetValue = strDate8
                            });
                            whereClauseNew.Add(new WhereClause()
                            {
                                FieldName = "Course",
                                Operator = WhereClauseOperator.Equal,
                                TargetValue = strCourse
                            });

                            var getOMTestResults = db.GetData("PHROM0041", whereClauseNew);
                            if (getOMTestResults.Count() > 0)
                            {
                                decimal minPassingScore = 0;
                                // Status is removed before either branch adds it back, so the
                                // later Add cannot meet an existing key.
                                listOMCourseAttendance.Remove("Status");
                                Decimal.TryParse(getOMTestResults.FirstOrDefault()["MinimumPassingScore"].ToString(), out minPassingScore);
                                if (totalNilaiSoal >= minPassingScore)
                                {
                                    listOMCourseAttendance.Add("Status", "01");
                                    retNilai.Add("HasiliUjian", "Pass");
                                }
                                else
                                {
                                    listOMCourseAttendance.Add("Status", "02");
                                    retNilai.Add("HasiliUjian", "Failed");
                                }
                            }
                        }//endposttest               
                        
                        // The attendance row is saved even when TestType matches neither code. In
                        // that case it goes back unchanged.
                        SolreraDataTable dataTable = new SolreraDataTable(db, "PHROM0036");
                        var tableStructure = db.GetTableStructure("PHROM0036").ToList();
                        dataTable.FieldStructure = tableStructure;

                        List<Dictionary<string, object>> dtrc = new List<Dictionary<string, object>>();
                        dtrc.Add(listOMCourseAttendance);

                        dataTable.UpdateDataRows = dtrc;
                        dataTable.Save();
                    }
                }
                #endregion end update pretest/posttest
            }

            // Reached on success and on a caught error. Either way the caller gets exactly one
            // dictionary.
            listret.Add(retNilai);
            #endregion

            return listret;
        }
        /// <summary>
        /// Returns instructor-resource rows from PHROM0034 joined to PHRTRRES. A where clause
        /// parsed from _params is applied when it yields any clauses. The connection settings come
        /// from the "SolreraDataAccess" configuration section.
        /// </summary>
        public List<Dictionary<string, object>> PDSTRRES(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string errMsg = "";
            string result = string.Empty;
            StringBuilder sbSQL = new StringBuilder();
            DataConfigSection config = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess = new DbAccess(config.DatabaseType, config.Server, config.Database, config.User, config.Password);

            string strNow = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            DbParameter[] pTemp = new DbParameter[0];
            DbParameter[] pTemp2 = new DbParameter[0];
            // The join is wrapped in the derived table tbl, so the appended where clause filters
            // on the output names ResourceID, StartDate, EndDate, ResourceName and Instrutor
            // rather than on the joined tables' columns.
            string strSQL = @"
 SELECT  * FROM    ( SELECT DISTINCT
                    md33.ObjectID AS ResourceID ,
                    md33.StartDate ,
                    md33.EndDate ,
                    p.ResourceName,
                    p.ResourceID AS Instrutor
          FROM      PHROM0034 AS md33
                    INNER JOIN PHRTRRES AS p ON p.ResourceID = md33.Instructor
        ) AS tbl ";


            List<WhereClause> lstQWhereTemp = DictionaryData.Instance.GetWhereClauseByString(_params);
            // ConstructSQLQueryWhereClause returns the clause text and fills pTemp by reference.
            // pTemp is then passed to ExecuteToDictionary with the final SQL.
            string strQWhere = db.ConstructSQLQueryWhereClause(lstQWhereTemp, ref pTemp);
            sbSQL.Append(strSQL);
            // With no parsed clauses the base query runs unfiltered, returning every joined row.
            if (lstQWhereTemp.Count > 0)
            {
                sbSQL.Append(strQWhere);
            }
            var result2 = dbAccess.ExecuteToDictionary(pTemp, ref pTemp2, sbSQL.ToString(), ref errMsg);

            return result2;
        }
        /// <summary>
        /// Same pattern as PDSTRRES, but it reads PHRTRRES directly. Caller clauses therefore name
        /// that table's own columns, and only the four listed columns are returned.
        /// </summary>
        public List<Dictionary<string, object>> PHRTRRES(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string errMsg = "";
            string result = string.Empty;
            StringBuilder sbSQL = new StringBuilder();
            DataConfigSection config = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
            DbAccess dbAccess = new DbAccess(config.DatabaseType, config.Server, config.Database, config.User, config.Password);

            string strNow = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            DbParameter[] pTemp = new DbParameter[0];
            DbParameter[] pTemp2 = new DbParameter[0];
            string strSQL = @"SELECT StartDate, EndDate, ResourceID, ResourceName FROM PHRTRRES ";

            List<WhereClause> lstQWhereTemp = DictionaryData.Instance.GetWhereClauseByString(_params);
            string strQWhere = db.ConstructSQLQueryWhereClause(lstQWhereTemp, ref pTemp);
            sbSQL.Append(strSQL);
            if (lstQWhereTemp.Count > 0)
            {
                sbSQL.Append(strQWhere);
            }
            var result2 = dbAccess.ExecuteToDictionary(pTemp, ref pTemp2, sbSQL.ToString(), ref errMsg);

            return result2;
        }

        /// <summary>
        /// Here _params is a single movement type value, not a clause string. The method returns
        /// movement reasons from PCMEPMOVR valid today, or an empty list when none match.
        /// </summary>
        public List<Dictionary<string, object>> PDSMOVREASON(string _params)
        {
            #region query
            IDatabase db = DatabaseFactory.Create();
            string errMsg = string.Empty;
            List<Dictionary<string, object>> listResult = new List<Dictionary<string, object>>();

            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);


            string whereClauseSQLMovementType = "";
            // An empty string skips the filter. A null passes this check, and the ?? turns it into
            // "", so it filters on MovementType = ''.
            if (_params != "")
            {
                // Single quotes are doubled so the value stays inside the SQL string literal it is
                // concatenated into.
                whereClauseSQLMovementType = " AND REA.MovementType = '" + (_params ?? "").Replace("'", "''") + "' " ;
            }
            



            // StartDate <= today and EndDate >= today keep only reasons valid on the current date.
            // The optional movement-type condition is appended after this.
            string strSQL = " SELECT     REA.MovementReason  ,"+
                                          "            REA.MovementReasonDesc ,"+
                                          "            REA.MovementType  FROM dbo.PCMEPMOVR REA "+
                                          " WHERE REA.StartDate <= '" + strDate + "' "+
                                          " AND REA.EndDate >= '" + strDate + "'";

            var result = db.GetDataDictionaryByQuery(strSQL + whereClauseSQLMovementType, ref errMsg);
            // When the query returns no rows, the empty list created above is returned, so callers
            // never get null from this path.
            if (result.Count() > 0)
            {
                listResult = result.ToList();
            }

            #endregion

            return listResult;
        }

        /// <summary>
        /// Mirrors PDSMOVREASON for employee areas. _params is a raw company ID, and the rows
        /// returned from PCMEPEMPAREA are those valid today.
        /// </summary>
        public List<Dictionary<string, object>> PDSMOVEMPAREA(string _params)
        {
            #region query
            IDatabase db = DatabaseFactory.Create();
            string errMsg = string.Empty;
            List<Dictionary<string, object>> listResult = new List<Dictionary<string, object>>();

            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);


            string whereClauseSQLCompany = "";
            // As with the movement type, "" means no company filter, while null becomes a filter
            // on CompanyID = ''.
            if (_params != "")
            {
                whereClauseSQLCompany = " AND AREA.CompanyID = '" + (_params ?? "").Replace("'", "''") + "' ";
            }

            // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks.
            // Rows written by uncommitted transactions can appear in the result.
            string strSQL = " SELECT AREA.EmployeeArea  ," +
                                          "            AREA.EmployeeAreaDescription ," +
                                          "            AREA.CompanyID  FROM dbo.PCMEPEMPAREA AREA WITH (NOLOCK) " +
                                          " WHERE AREA.StartDate <= '" + strDate + "' " +
                                          " AND AREA.EndDate >= '" + strDate + "'";

            var result = db.GetDataDictionaryByQuery(strSQL + whereClauseSQLCompany, ref errMsg);

            if (result.Count() > 0)
            {
                listResult = result.ToList();
            }

            #endregion

            return listResult;
        }
    }
}
