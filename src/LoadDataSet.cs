/*
 * Loads lookup lists for HR screens by running SQL Server queries through an IDatabase from
 * DatabaseFactory and returning each row as a dictionary from column name to value. Every public
 * loader takes the same path: create a database handle, take today's date as a string from
 * DateConverter, build the query text with the caller's string passed through EscapeSqlLiteral,
 * run it, and copy the rows into a list. The class is reached through the Instance property, and
 * no loader reads or writes shared fields, so the loaders can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using System.Linq.Expressions;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Core.Util;

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA {
    public partial class LoadDataSet {
        /// <summary>
        /// Single shared object behind Instance; it stays null until the property is first read.
        /// </summary>
        private static LoadDataSet instance;

        /// <summary>
        /// Creates the object on first access and hands back that same object on every later
        /// access.
        /// </summary>
        public static LoadDataSet Instance {
            get {
                if (instance == null)
                    instance = new LoadDataSet();
                return instance;
            }
        }

        /// <summary>
        /// Doubles each single quote so that a caller's value such as O'Neil becomes O''Neil and
        /// stays inside one quoted SQL literal. A null input gives null back, which string.Format
        /// and string concatenation both write as nothing.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Load Absence Sheet
        /// <summary>
        /// Returns the absence types that deduct from a quota, limited to quota types the given
        /// employee holds. Both the employee's quota record and the absence type must be valid on
        /// today's date.
        /// </summary>
        public List<Dictionary<string, object>> PDSTMABSENTYPE(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // Date string that every StartDate/EndDate bound in the query compares against. The
            // bounds are inclusive, so a row that starts or ends today still counts.
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            // Placeholder {0} is the escaped employee ID and {1} is today's date string. {1}
            // appears four times, once for each side of the two validity ranges.
            var query = string.Format(@" SELECT  a.AbsenceType ,
        a.AbsenceTypeDesc ,
        a.AbsenceQuotaType ,
        a.LeaveQuota ,
        a.QuotaDeduction,
        a.PaidType 
FROM    PHRTMABSTYP a
WHERE   a.QuotaDeduction = 'Y'
        AND a.AbsenceQuotaType IN ( SELECT  b.AbsenceQuotaType
                                    FROM    PHRPA0017 b
                                    WHERE   b.EmployeeID = '{0}'
                                            AND b.StartDate <= '{1}'
                                            AND b.EndDate >= '{1}' )
        AND a.StartDate <= '{1}'
        AND a.EndDate >= '{1}' ", EscapeSqlLiteral(_params), strDate);

            // Rows come back as dictionaries keyed by the column names in the SELECT, so callers
            // read keys such as AbsenceType and PaidType.
            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query, ref strMssg);

            // When no rows come back, the empty list created at the start is returned, so callers
            // never need to tell a null result apart from an empty one.
            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            return result;
        }
        #endregion

        #region Claim Medical
        /// <summary>
        /// Lists the people a medical claim can be made for: the employee, who is always coded
        /// '0001', and family members. Each row carries a Code and a Desc column.
        /// </summary>
        public List<Dictionary<string, object>> CPDSMEDPATIENTNAME(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            // @fam_type is set to an empty string, so the first branch runs. It joins the
            // employee's own name under '0001' with every family member flagged 'y' for medical.
            // UNION removes duplicate rows, and both parts must be valid on today's date.
            var query = string.Format(@"DECLARE @fam_type VARCHAR(MAX)= ''
IF ( @fam_type = '' )
    BEGIN
        SELECT  '0001' Code ,
                FullName [Desc]
        FROM    dbo.PHRPA0001
        WHERE   EmployeeID = '{0}'
                AND '{1}' BETWEEN StartDate
                          AND     EndDate
        UNION
        SELECT  MedicalFamilyCode [code] ,
                Name [desc]
        FROM    dbo.PHRPA0007 WITH ( NOLOCK )
        WHERE   MedicalFlag = 'y'
                AND EmployeeID = '{0}'
                AND ( MedicalFamilyCode = @fam_type
                      OR @fam_type = ''
                    )
                AND '{1}' BETWEEN StartDate AND EndDate
    END
ELSE
    IF ( @fam_type = '0001' )
        BEGIN
            SELECT TOP ( 1 )
                    @fam_type Code ,
                    FullName [Desc]
            FROM    dbo.PHRPA0001
            WHERE   EmployeeID = '{0}'
                    AND '{1}' BETWEEN StartDate
                              AND     EndDate
        END
    ELSE
        SELECT  MedicalFamilyCode [Code] ,
                Name [Desc] ,
                Sequence
        FROM    dbo.PHRPA0007 WITH ( NOLOCK )
        WHERE   MedicalFlag = 'y'
                AND EmployeeID = '{0}'
                AND MedicalFamilyCode = @fam_type
                AND '{1}' BETWEEN StartDate AND EndDate
                OR MedicalFamilyCode = ''", EscapeSqlLiteral(_params), strDate);

            // The column aliases differ in case between the two halves of the UNION; the
            // dictionary keys come from the first half, Code and Desc.
            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query, ref strMssg);

            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            // Same shape as the other loaders: a list of rows, or an empty list when nothing
            // matches.
            return result;
        }
        #endregion

        #region Employee Training
        /// <summary>
        /// Lists training types linked to a training group, taken from the relationship table and
        /// joined to their descriptions. An empty _params lists every type; any other value keeps
        /// only types related to that object ID.
        /// </summary>
        public List<Dictionary<string, object>> CPDSTRNTYPE(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Starts empty so that the query runs without a relationship filter unless one is
            // given.
            string filter = "";
            // Only an empty string skips the filter. A null value passes this test, and because
            // EscapeSqlLiteral returns null, the filter then compares RelationshipObject with an
            // empty literal.
            if (_params != "")
            {
                filter = " AND DT.RelationshipObject = '" + EscapeSqlLiteral(_params) + "' ";
            }
            // The date is concatenated straight into the text here instead of passed as a format
            // placeholder. The filter is appended after the last condition, so it must begin with
            // AND.
            var query = @" SELECT    DT.ObjectID ObjectId ,
            DT.RelationshipObject RelObject ,
            Obj.ObjectDescription ObjectDesc
  FROM dbo.PHROM0002 DT
  INNER JOIN dbo.PHROM0001 Obj ON DT.ObjectID = Obj.ObjectID
  AND Obj.ObjectClass = 'DT'
  WHERE DT.ObjectClass = 'DT'
  AND DT.RelationshipClass = 'DG'
  AND DT.RelationshipDirectory = 'B'
  AND DT.StartDate <= '" + strDate + @"'
  AND DT.EndDate >= '" + strDate + @"' ";

            // query + filter keeps the optional clause at the end of the WHERE list.
            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query + filter, ref strMssg);

            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            return result;
        }

        /// <summary>
        /// Lists training events whose type is related through the relationship table. Passing a
        /// training type's object ID as _params narrows the list to that type's events.
        /// </summary>
        public List<Dictionary<string, object>> CPDSTRNEVENT(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

            // Same rule as in CPDSTRNTYPE: any value other than an empty string adds an equality
            // filter on RelationshipObject.
            string filter = "";
            if (_params != "")
            {
                filter = " AND DE.RelationshipObject = '" + EscapeSqlLiteral(_params) + "' ";
            }
            // As in CPDSTRNTYPE, the date is concatenated into the text and the optional
            // filter is appended afterwards. Only events with Status 'P' are listed, and the
            // linked type, the event and its relationship must all be valid today.
            var query = @" SELECT    DE.ObjectID ObjectId ,
        DE.RelationshipObject RelObject ,
        Obj.ObjectDescription ObjectDesc
  FROM dbo.PHROM0002 DE
  INNER JOIN dbo.PHROM0001 Obj ON DE.ObjectID = Obj.ObjectID
  AND Obj.ObjectClass = 'DE'
  INNER JOIN dbo.PHROM0035 Det ON Det.ObjectID = Obj.ObjectID
  AND Det.Status = 'P'
  INNER JOIN dbo.PHROM0028 DT ON DT.ObjectID = DE.RelationshipObject
  AND DT.StartDate <= '" + strDate + @"'
  AND DT.EndDate >= '" + strDate + @"'
  AND Det.Status = 'P'
  WHERE DE.ObjectClass = 'DE'
  AND DE.RelationshipClass = 'DT'
  AND DE.RelationshipDirectory = 'B'
  AND DE.StartDate <= '" + strDate + @"'
  AND DE.EndDate >= '" + strDate + @"' ";

            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query + filter, ref strMssg);

            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            return result;
        }
        #endregion

        #region Leave Application
         /// <summary>
         /// Lists the absence types offered on a leave application. Types that do not deduct quota
         /// are always included, and quota-deducting types are added when they match the employee's
         /// quota records.
         /// </summary>
         public List<Dictionary<string, object>> PDSTMABSENCETYPEWF(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
   
            // The first SELECT takes every type with QuotaDeduction 'N'. The second takes types
            // with 'Y' whose quota type matches a PHRPA0017 row for employee {0}, and that row's
            // deduction period must cover today. The date is concatenated in, so only {0} is
            // filled by Format. UNION merges the two sets and drops duplicate rows.
            var query = string.Format(
@" SELECT  tabsence.AbsenceType ,
        tabsence.AbsenceTypeDesc ,
        tquota.AbsenceQuotaType ,
        tabsence.QuotaDeduction
FROM    dbo.PHRTMABSTYP AS tabsence
        LEFT JOIN dbo.PHRTMQUOTYP AS tquota ON tquota.AbsenceQuotaType = tabsence.AbsenceQuotaType
WHERE   tabsence.QuotaDeduction = 'N'
UNION
SELECT  tabsence.AbsenceType ,
        tabsence.AbsenceTypeDesc ,
        tquota.AbsenceQuotaType ,
        tabsence.QuotaDeduction
FROM    dbo.PHRTMABSTYP AS tabsence
        LEFT JOIN dbo.PHRTMQUOTYP AS tquota ON tquota.AbsenceQuotaType = tabsence.AbsenceQuotaType
        RIGHT JOIN dbo.PHRPA0017 AS md17 ON md17.AbsenceQuotaType = tabsence.AbsenceQuotaType
                                            AND md17.EmployeeID = '{0}'
                                            AND md17.StartDeduction <= '" + strDate + @"'
                                            AND md17.EndDeduction >= '" + strDate + @"'
WHERE   tabsence.quotadeduction = 'Y' ", EscapeSqlLiteral(_params), strDate); 
           
            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query, ref strMssg);

            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            return result;
        }
        #endregion

        #region PIC Reminder
        #region Get Employee Task Reminder
        /// <summary>
        /// Returns the task reminders a user should see, matched on the PIC1 to PIC4 columns or on
        /// membership of the task's reminder group. Rows are sorted by task date.
        /// </summary>
        public List<Dictionary<string, object>> GetEmployeeReminder(string _params)
        {
            IDatabase db = DatabaseFactory.Create();
            string strMssg = string.Empty;
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            string strDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
            // Placeholder {0} is today's date and {1} is the escaped user name, the reverse of the
            // other loaders. Bulan and Tanggal are characters 5-6 and 7-8 of DateOfTask. When
            // Picture is empty or null, 'nophoto.gif' is used in its place. Joining the group
            // table on both GroupID and UserName fills UserName only when the user belongs to that
            // group.
            var query = string.Format(@" SELECT  *
                                          FROM    ( SELECT    SUBSTRING(DateOfTask, 5, 2) AS Bulan ,
                                                              SUBSTRING(DateOfTask, 7, 2) AS Tanggal ,
                                                              CASE WHEN ( md1.Picture = '' )
                                                                        OR ( md1.Picture IS NULL ) THEN 'nophoto.gif'
                                                                   ELSE md1.Picture
                                                              END AS Picture ,
                                                              ( md52.EmployeeID + ' - ' + md1.FullName ) AS Employee ,
                                                              md52.StartDate ,
                                                              md52.EndDate ,
                                                              om11.ObjectDescription AS Organization ,
                                                              om1.ObjectDescription AS Position ,
                                                              md52.DateOfTask ,
                                                              pc.TaskTypeDescription ,
                                                              md52.TaskStatus ,
                                                              stat.TaskStatusDescription,
                                                              md52.Notes ,
                                                              md52.GroupID ,
                                                              md52.PIC1 ,
                                                              md52.PIC2 ,
                                                              md52.PIC3 ,
                                                              md52.PIC4,
                                                              pic.UserName
                                                      FROM    phrpa0052 AS md52 with (nolock)
                                                              LEFT JOIN phrpa0001 AS md1 with (nolock) ON md52.EmployeeID = md1.EmployeeID
                                                              LEFT JOIN phrpa0002 AS md2 with (nolock) ON md52.EmployeeID = md2.EmployeeID
                                                              LEFT JOIN PHRPATASKTYP AS pc with (nolock) ON md52.TaskType = pc.TaskType
                                                              LEFT JOIN PHRPATASKSTAT AS stat with (nolock) ON md52.TaskStatus = stat.TaskStatus
                                                              LEFT JOIN phrom0001 AS om1 with (nolock) ON md2.Position = om1.ObjectID
                                                                                            AND ObjectClass = 'P'
                                                              LEFT JOIN phrom0001 AS om11 with (nolock) ON md2.Organization = om11.ObjectID
                                                                                             AND om11.ObjectClass = 'O'
                                                              LEFT JOIN PCMEPGROUPPICREMINDER AS pic with (nolock) ON md52.GroupID = pic.GroupID
                                                                                                        AND pic.UserName = '{1}'
                                                      WHERE md1.StartDate <= '{0}'
                                                              AND md1.EndDate >= '{0}'
                                                              AND md2.StartDate <= '{0}'
                                                              AND md2.EndDate >= '{0}'
                                                              AND md52.StartDate <= '{0}'
                                                              AND md52.EndDate >= '{0}' ) AS tbl
                                              WHERE   StartDate <= '{0}'
                                                        AND EndDate >= '{0}'
                                                            AND PIC1 = '{1}'
                                                                OR PIC2 = '{1}'
                                                                OR PIC3 = '{1}'
                                                                OR PIC4 = '{1}'
                                                                OR UserName = '{1}'
                                                            
                                              ORDER BY DateOfTask ASC "
                , strDate, EscapeSqlLiteral(_params));

            // Rows keep every column of the inner SELECT, including PIC1-PIC4, GroupID and
            // UserName, because the outer query selects *.
            IEnumerable<Dictionary<string, object>> lstSQ = db.GetDataDictionaryByQuery(query, ref strMssg);

            if (lstSQ.Count() > 0)
            {
                result = lstSQ.ToList();
            }
            // An empty list is returned when the user has no matching reminders.
            return result;
        }
        #endregion
        #endregion
    }
}
