/*
 * Builds row sets of column-name-to-value dictionaries from a delimited parameter string for
 * several data element requests. The mass user method finds active employees who have no user
 * account yet. It attaches the roles and profiles the caller is authorized for and a password to
 * each, then filters by company and drops names already present for the requested user type. The
 * other methods compute absence quota already used through the validation class, read one cost
 * type row, and list employees whose birthday falls in a given month. Each method creates its own
 * database and DbAccess objects from the "SolreraDataAccess" configuration section, so no state is
 * shared between calls.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;

using SoldeVex.PriveBex.Business.AuthorizationObject;
using SoldeVex.PriveBex.Data.Core;
using SoldeVex.PriveBex.Core.Util;
using SoldeVex.PriveBex.Data.Element;
using SoldeVex.PriveBex.Implementation.Data.Element;
using SoldeVex.PriveBex.Core.Application.Message;

using SoldeVex.PriveBex.Data.Access;
using mca = SoldeVex.PriveBex.Core.Application;
using SoldeVex.PriveBex.Service.Data.Contract;
using SoldeVex.PriveBex.Implementation.TM.Validation;
#endregion

namespace SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA {
  /// <summary>
  /// Class used for Get Data Element
  /// </summary>
  public partial class LoadDataSet
  {
      # region load data

      /// <summary>
      /// Expects a comma-separated string of at least six fields: password mode at 0, company
      /// filter at 1, literal password at 2, user type at 3, and fields 4 and 5 passed to the
      /// authorization calls, with 5 also used as the user token. Fewer fields throw an index
      /// exception. The result is empty when the caller has no authorized employees, no candidate
      /// survives the filters, or all candidates already exist.
      /// </summary>
      public IEnumerable<Dictionary<string, object>> PDSGENERATEMASSUSERNOUSERTYPE(string _params)
      {
          IDatabase db = DatabaseFactory.Create();
          List<WhereClause> whereClause = new List<WhereClause>();
          DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
          DbAccess dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database, dataConfigSection.User, dataConfigSection.Password);
          StringBuilder querybuilder = new StringBuilder();
          DbParameter[] parameter = new DbParameter[0];
          DbParameter[] returnparameter = new DbParameter[0];
          // Dates are compared as strings against the StartDate and EndDate columns, so this
          // format must match what those columns store.
          string currentDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);
          List<Dictionary<string, object>> listTmp = new List<Dictionary<string, object>>();
          List<Dictionary<string, object>> listResult = new List<Dictionary<string, object>>();
          List<Dictionary<string, object>> listResultTmp = new List<Dictionary<string, object>>();

          string roleIDs = "";


          string[] splitParam = _params.Split(',');

          UserData entityUser = UserData.GetByToken(splitParam[5]);
          string passwordQuery = "";
          if (splitParam[0] == "0001")
          {
              // The query is run once per employee later on, so each user gets its own value: the
              // first 8 characters of a new SQL Server GUID.
              passwordQuery = "select left(NEWID(),8) AS Password";//default
          }
          else if (splitParam[0] == "0002")
          {
              // Every generated user gets the same literal password, with single quotes doubled so
              // it stays a valid SQL string literal.
              passwordQuery = "SELECT '" + splitParam[2].Replace("'", "''") + "' AS Password";
          }
          else
          {
              // Any other mode is a key into PCMEPPASSPATT, whose QueryString column holds the SQL
              // to run. If no row matches, FirstOrDefault yields null and the indexer throws.
              whereClause.Add(new WhereClause()
              {
                  FieldName = "PasswordPattern",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = splitParam[0]
              });

              passwordQuery = db.GetData("PCMEPPASSPATT", whereClause).FirstOrDefault()["QueryString"].ToString();
          }
          // The same clause list is reused for later lookups, so it must be emptied before the
          // next conditions are added.
          whereClause.Clear();


          AuthObject authObj = new AuthObject();

          // Only the first entry of this list is used below, both as the match source for
          // EmployeeID and as a gate for the whole generation block.
          List<Dictionary<string, object>> listEmp = authObj.ListEmpIDAuth(splitParam[4], splitParam[5]);

          //GET ROLE
          if (listEmp.Count() > 0)
          {
              // Candidate roles are PCMEPGENPARAM rows whose Parameter is the role key and whose
              // Value1 is the requested user type; each row's Value2 is one role.
              whereClause.Add(new WhereClause()
              {
                  FieldName = "Parameter",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = "PCMEPUSERGENERATE_ROLEID"
              });

              whereClause.Add(new WhereClause()
              {
                  FieldName = "Value1",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = splitParam[3]
              });

              IEnumerable<Dictionary<string, object>> resultRoleID = db.GetData("PCMEPGENPARAM", whereClause);
              whereClause.Clear();

              // Only candidate roles the caller is also authorized for are kept, joined with
              // commas. The counter i ensures no leading comma. Example: candidates R1, R2, R3
              // with authorized roles R1 and R3 give "R1,R3". If nothing matches, roleIDs stays
              // empty.
              if (resultRoleID.Count() > 0)
              {
                  int i = 0;
                  IEnumerable<Dictionary<string, string>> getRole = GetData.Instance.GetStoreAuth("PCUSTROLEID", "", splitParam[4], splitParam[5]);

                  foreach (var item in resultRoleID)
                  {
                      List<Dictionary<string, string>> filteredRole =
                      getRole.AsParallel().Where(z => z["RoleID"].ToString() == item["Value2"].ToString()).ToList();

                      if (filteredRole.Count() > 0)
                      {
                          if (i == 0)
                          {
                              roleIDs = item["Value2"].ToString();
                          }
                          else
                          {
                              roleIDs = roleIDs + "," + item["Value2"].ToString();
                          }
                          i++;
                      }
                  }

              }

              //END GET ROLE

              string empID = listEmp.FirstOrDefault()["EmployeeID"].ToString();
              empID = empID.Substring(0, empID.Length - 2);

              // The table variable collects every existing user that is linked to a non-empty
              // EmployeeID, so employees who already have an account can be excluded below.
              querybuilder.Append(" DECLARE @tbluser TABLE ");
              querybuilder.Append(" (");
              querybuilder.Append("   UserName VARCHAR(100) ,");
              querybuilder.Append("   EmployeeID VARCHAR(100)");
              querybuilder.Append(" );");

              querybuilder.Append(" INSERT  INTO @tbluser ");
              querybuilder.Append("   SELECT DISTINCT ");
              querybuilder.Append("                   s.UserName ,");
              querybuilder.Append("                   ug.EmployeeID");
              querybuilder.Append("   FROM    dbo.SUSER AS s WITH ( NOLOCK )");
              querybuilder.Append("           INNER JOIN dbo.SUSERGENERALDATA AS ug WITH ( NOLOCK ) ON s.UserName = ug.UserName");
              querybuilder.Append("   WHERE   ");
              querybuilder.Append("   ( ug.EmployeeID IS NOT NULL");
              querybuilder.Append("                   AND ug.EmployeeID != '' ");
              querybuilder.Append("               )");


              // Selects employees with status '01' whose PHRPA0002 and PHRPA0001 records are both
              // valid on the current date. The inner join also requires a PHRPA0015 row. Employees
              // already in @tbluser are excluded. The EmployeeID doubles as the new UserName, and
              // every row carries the same user type and role list, with Lock and Active set to
              // '0'.
              querybuilder.Append("   SELECT  * from ( ");
              querybuilder.Append("   SELECT  DISTINCT ");
              querybuilder.Append("                   md1.FullName ,");
              querybuilder.Append("                   md1.Picture ,");
              querybuilder.Append("                   md2.EmployeeID ,");
              querybuilder.Append("                   md2.EmployeeID AS UserName ,");
              querybuilder.Append("                   md1.ExternalID,");
              querybuilder.Append("                   md2.CompanyID ,");
              querybuilder.Append("                   '" + splitParam[3].Replace("'", "''") + "' AS UserType ,");
              querybuilder.Append("                   '" + roleIDs.Replace("'", "''") + "' AS Roles ,");
              querybuilder.Append("                   '' AS PasswordHint ,");
              querybuilder.Append("                   '0' Lock ,");
              querybuilder.Append("                   '0' AS Active");

              querybuilder.Append(" FROM    dbo.PHRPA0002 AS md2 WITH ( NOLOCK )");
              querybuilder.Append("                   INNER JOIN dbo.PHRPA0001 AS md1 WITH ( NOLOCK ) ON md2.EmployeeID = md1.EmployeeID");
              querybuilder.Append("                   INNER JOIN dbo.PHRPA0015 AS md15 WITH ( NOLOCK ) ON md2.EmployeeID = md15.EmployeeID");
              querybuilder.Append(" WHERE   md2.EmployeeStatus = '01'");
              querybuilder.Append("        AND md2.StartDate <= '" + currentDate + "'           ");
              querybuilder.Append("        AND md2.EndDate >= '" + currentDate + "'           ");
              querybuilder.Append("        AND md1.StartDate <= '" + currentDate + "'           ");
              querybuilder.Append("        AND md1.EndDate >= '" + currentDate + "'           ");
              querybuilder.Append("        AND md2.EmployeeID NOT IN ( SELECT EmployeeID           ");
              querybuilder.Append("                                       FROM   @tbluser )           ");
              querybuilder.Append("        AND md15.EmployeeID NOT IN ( SELECT EmployeeID           ");
              querybuilder.Append("                                       FROM   @tbluser )           ");
              querybuilder.Append("   ) as tbl ");
              string errorMessage = string.Empty;
              var dr = dbAccess.ExecuteToDictionary(parameter, ref returnparameter, querybuilder.ToString(), ref errorMessage);



              string profileIDs = "";
              whereClause.Clear();

              // Profiles follow the same pattern as roles, using the profile key, but are skipped
              // entirely when the caller has no authorized profiles, leaving profileIDs empty.
              whereClause.Add(new WhereClause()
              {
                  FieldName = "Parameter",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = "PCMEPUSERGENERATE_PROFILEID"
              });

              whereClause.Add(new WhereClause()
              {
                  FieldName = "Value1",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = splitParam[3]
              });

              IEnumerable<Dictionary<string, object>> resultProfileID = db.GetData("PCMEPGENPARAM", whereClause);

              if (resultProfileID.Count() > 0)
              {
                  int i = 0;
                  IEnumerable<Dictionary<string, string>> getProfileOrg = GetData.Instance.GetStoreAuth("PCUSTPROFILEID", "", splitParam[4], splitParam[5]);

                  if (getProfileOrg.Count() > 0)
                  {
                      foreach (var item in resultProfileID)
                      {
                          List<Dictionary<string, string>> filteredProfile =
                          getProfileOrg.AsParallel().Where(z => z["ProfileID"].ToString() == item["Value2"].ToString()).ToList();

                          if (filteredProfile.Count() > 0)
                          {
                              if (i == 0)
                              {
                                  profileIDs = item["Value2"].ToString();
                              }
                              else
                              {
                                  profileIDs = profileIDs + "," + item["Value2"].ToString();
                              }
                              i++;
                          }
                      }
                  }
              }


              // Each candidate row is kept only if its EmployeeID occurs as a substring of the
              // first authorized EmployeeID value with spaces removed. Kept rows gain Password,
              // Profile and ChangeBy columns before being collected.
              if (dr.Count() > 0)
              {
                  foreach (var item in dr)
                  {
                      string Employeeid = listEmp.FirstOrDefault()["EmployeeID"].ToString().Replace(" ", "");
                      string EmployeeIDTarget = item["EmployeeID"].ToString();

                      if (Employeeid.Contains(EmployeeIDTarget))
                      {
                          if (splitParam[0] != "0001" && splitParam[0] != "0002")
                          {
                              // Pattern queries may reference @EmployeeID. That placeholder is
                              // replaced by the quoted employee ID, so the stored query can derive
                              // a per-employee password, and it must return a Password column.
                              string passUpdate = passwordQuery.Replace("@EmployeeID", "'" + EmployeeIDTarget.Replace("'", "''") + "'");
                              IEnumerable<Dictionary<string, object>> pass = dbAccess.ExecuteToDictionary(parameter, ref returnparameter, passUpdate, ref errorMessage);
                              string passid = pass.FirstOrDefault()["Password"].ToString();
                              item.Add("Password", passid);
                          }
                          else
                          {
                              // Modes 0001 and 0002 run their fixed query unchanged; for 0001 a
                              // fresh GUID prefix comes back on each run.
                              IEnumerable<Dictionary<string, object>> pass = dbAccess.ExecuteToDictionary(parameter, ref returnparameter, passwordQuery, ref errorMessage);
                              string passid = pass.FirstOrDefault()["Password"].ToString();
                              item.Add("Password", passid);
                          }

                          // Every generated user gets the same profile list, and ChangeBy records
                          // the user resolved from the token.
                          item.Add("Profile", profileIDs);
                          item.Add("ChangeBy", entityUser.UserName);

                          listTmp.Add(item);
                      }
                  }
              }


          }

          if (listTmp.Count() > 0)
          {
              // An empty company field means all companies the caller is authorized for. Rows are
              // gathered company by company, so the result is grouped in the order of the
              // authorization list.
              if (splitParam[1] == "")
              {
                  IEnumerable<Dictionary<string, string>> getCompanyOrg = GetData.Instance.GetStoreAuth("PCMEPCOMPID", "", splitParam[4], splitParam[5]);

                  if (getCompanyOrg.Count() > 0)
                  {
                      foreach (var i in getCompanyOrg)
                      {
                          List<Dictionary<string, object>> filteredCompany =
                          listTmp.AsParallel().Where(z => z["CompanyID"].ToString() == i["CompanyID"].ToString()).ToList();

                          if (filteredCompany.Count() > 0)
                          {
                              listResultTmp.AddRange(filteredCompany);
                          }
                      }
                  }

              }
              else
              {
                  // An explicit company field keeps only rows whose CompanyID equals it exactly.
                  List<Dictionary<string, object>> filteredCompany =
                      listTmp.AsParallel().Where(z => z["CompanyID"].ToString() == splitParam[1]).ToList();

                  if (filteredCompany.Count() > 0)
                  {
                      listResultTmp.AddRange(filteredCompany);
                  }

              }

          }

          IEnumerable<Dictionary<string, object>> _user;

          if (listResultTmp.Count() > 0)
          {
              whereClause.Clear();
              whereClause.Add(new WhereClause()
              {
                  FieldName = "UserType",
                  Operator = WhereClauseOperator.Equal,
                  TargetValue = splitParam[3]
              });
              // Existing users of the requested type are read once, and each candidate is then
              // checked against that list in memory.
              _user = db.GetData("SUSER", whereClause);

              foreach (var itemUser in listResultTmp)
              {
                  // A candidate is dropped when a user with the same name and type already exists.
                  // Because UserName was set to the EmployeeID, this catches accounts that lack
                  // the employee link excluded by the SQL step.
                  IEnumerable<Dictionary<string, object>> _usr = _user.Where(x => x["UserName"].ToString() == itemUser["UserName"].ToString()
                                                                                && x["UserType"].ToString() == itemUser["UserType"].ToString());
                  if (_usr.Count() == 0)
                  {
                      listResult.Add(itemUser);
                  }


              }

              return listResult;
          }
          else
          {
              // Reached only when no candidate survived the company filter, so the returned list
              // is empty.
              return listResultTmp;
          }

      }
      # endregion

      /// <summary>
      /// Expects comma-separated fields: EmployeeID, start date, end date, absence type and token.
      /// It returns a single row whose TotalAbsenceTaken holds the quota already used as a string.
      /// The work is done by CekAbsenceQuotaMain, which reads the parameter dictionary and writes
      /// the count through its ref argument.
      /// </summary>
      public List<Dictionary<string, object>> PDSGETQTEKEN(string _params)
      {

          List<Dictionary<string, object>> listResult = new List<Dictionary<string, object>>();
          Dictionary<string, object> _parameters = new Dictionary<string, object>();

          Dictionary<string, object> d_Entity = new Dictionary<string, object>();
          Dictionary<string, object> k_Entity = new Dictionary<string, object>();

          string[] splitParam = _params.Split(',');

          IDatabase db = DatabaseFactory.Create();
          UserData entityUser = UserData.GetByToken(splitParam[4]);

          // The dictionary keys (tableName, db, Token, User, dataEntity, keyEntity) form the shape
          // the validation method reads; the key entity identifies the PHRPA0018 record by
          // employee and date range.
          _parameters.Add("tableName", "PHRPA0018");
          _parameters.Add("db", db);
          k_Entity.Add("EmployeeID", splitParam[0]);
          k_Entity.Add("StartDate", splitParam[1]);
          k_Entity.Add("EndDate", splitParam[2]);

          _parameters.Add("Token", splitParam[4]);
          _parameters.Add("User", entityUser);
          d_Entity.Add("StartDate", splitParam[1]);
          d_Entity.Add("EndDate", splitParam[2]);
          // The dates are stored a second time under s_date and e_date alongside StartDate and
          // EndDate, so both key names are present in the data entity.
          d_Entity.Add("s_date", splitParam[1]);
          d_Entity.Add("e_date", splitParam[2]);
          d_Entity.Add("AbsenceType", splitParam[3]);
          // The data entity starts the count at "0"; the value returned to the caller comes from
          // the ref integer, not from this entry.
          d_Entity.Add("TotalAbsenceTaken", "0");
          d_Entity.Add("Token", splitParam[4]);
          _parameters.Add("dataEntity", d_Entity);
          _parameters.Add("keyEntity", k_Entity);

          PreTMValidation preValidationTemp = new PreTMValidation();
          // Stays 0 unless the validation call sets it through the ref argument.
          int totalAbsenceTaken = 0;

          // untuk cek quota yang sudah digunakan
          preValidationTemp.CekAbsenceQuotaMain(ref _parameters, true, ref totalAbsenceTaken);

          Dictionary<string, object> _result = new Dictionary<string, object>();
          _result.Add("TotalAbsenceTaken", totalAbsenceTaken.ToString());

          listResult.Add(_result);



          return listResult;

      }

      /// <summary>
      /// Uses the first comma-separated field as a cost type code and returns the matching
      /// PHRTVCOSTYP rows, with wage type and day-count settings. An unknown code yields an empty
      /// list.
      /// </summary>
      public List<Dictionary<string, object>> PDSTVCOSTNUMBER(string _params)
      {
          List<Dictionary<string, object>> listResult = new List<Dictionary<string, object>>();
          IDatabase db = DatabaseFactory.Create();
          DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
          DbAccess dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database, dataConfigSection.User, dataConfigSection.Password);
          List<WhereClause> whereClause = new List<WhereClause>();
          string errorMessage = "";
          string[] splitParam = _params.Split(',');

          // Single quotes in the code are doubled so the value stays inside its SQL string
          // literal.
          string querystring = "SELECT CostType, Wagetype, IsCountDay, CountDay FROM dbo.PHRTVCOSTYP WHERE CostType = '" + splitParam[0].Replace("'", "''") + "'";
          IEnumerable<Dictionary<string, object>> getCostTypeData = db.GetDataDictionaryByQuery(querystring, ref errorMessage);
          if (getCostTypeData.Count() > 0)
          {
              listResult = getCostTypeData.ToList();
          }

          return listResult;
      }

      /// <summary>
      /// Get Element Data
      /// </summary>
      /// <param name="_params">_param</param>
      /// <returns>IEnumerable<Dictionary<string, object>></returns>
      public IEnumerable<Dictionary<string, object>> GetEmployeeBirthDays(string _params)
      {
          IDatabase db = DatabaseFactory.Create();
          List<WhereClause> whereClause = new List<WhereClause>();
          // The parameter is split on ']' and the month is taken from the second part; a string
          // without ']' throws an index exception.
          string[] splitParam = _params.Split(']');
          string bulan = splitParam[1];

          // One-digit months are left-padded to match the two-character month cut from BirthDate,
          // e.g. "3" becomes "03".
          if (bulan.Length == 1)
          {
              bulan = "0" + bulan;
          }


          string errorMessage = string.Empty;
          StringBuilder querybuilder = new StringBuilder();
          DataConfigSection dataConfigSection = ConfigurationManager.GetSection("SolreraDataAccess") as DataConfigSection;
          DbAccess dbAccess = new DbAccess(dataConfigSection.DatabaseType, dataConfigSection.Server, dataConfigSection.Database, dataConfigSection.User, dataConfigSection.Password);
          string currentDate = DateConverter.Instance.DatetimeToDateStrDB8(DateTime.Now);

          string dbtype = dataConfigSection.DatabaseType;
          // The NOLOCK table hint is appended only for SQLServer and is dropped for any other
          // configured database type.
          string lockdata = " WITH (nolock)";
          if (dbtype != "SQLServer")
          {
              lockdata = "";
          }

          DbParameter[] parameter = new DbParameter[0];
          DbParameter[] returnparameter = new DbParameter[0];

          // SQL substring is 1-based, so Bulan is characters 5 to 6 and Tanggal is characters 7 to
          // 8 of BirthDate. For "19900315" this gives "03" and "15". The outer filter keeps the
          // requested month, and sorting by the two-digit day string gives the same order as
          // numeric sorting. Missing pictures become 'nophoto.gif', and the position text comes
          // from the ObjectClass 'P' record matching the employee's Position. Umur uses datediff
          // in years, which counts calendar year boundaries crossed, so it can be one more than
          // the exact age before the birthday.
          string query = " select * from (select  distinct substring (BirthDate, 5, 2) as Bulan,  substring (BirthDate, 7, 2) as Tanggal,  case when (md1.Picture = '') or (md1.Picture IS NULL) then 'nophoto.gif'  else md1.Picture end as Picture,  (md2.EmployeeID + ' - ' + md1.FullName)as Employee,  om1.ObjectDescription as Position,  md1.BirthDate,  datediff(yy, BirthDate,getdate()) as Umur  from phrpa0002 as md2" + lockdata + " left join phrpa0001 as md1 " + lockdata + " on md2.EmployeeID=md1.EmployeeID  left join phrom0001 as om1 " + lockdata + " on md2.Position=om1.ObjectID  and ObjectClass='P'  where md1.StartDate <= " + currentDate + " and md1.EndDate >= " + currentDate + " and md2.StartDate <= " + currentDate + " and md2.EndDate >= " + currentDate + ") as tbl WHERE  Bulan ='" + bulan.Replace("'", "''") + "'  ORDER BY Tanggal ASC ";



          querybuilder.Append(query);
          IEnumerable<Dictionary<string, object>> dr = dbAccess.ExecuteToDictionary(parameter, ref returnparameter, querybuilder.ToString(), ref errorMessage);

          return dr;
      }
  }
}
