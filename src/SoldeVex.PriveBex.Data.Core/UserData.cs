/*
 * Maps a sign-in token to a user name by reading the SUSERTOKEN row with that Token; UserData
 * carries only that name.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Data.Core
{
    public class UserData
    {
        public string UserName { get; set; }

        /// <summary>
        /// The user signed in with the token (SUSERTOKEN), or null for an unknown token.
        /// </summary>
        public static UserData GetByToken(string token)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "Token", Operator = WhereClauseOperator.EqualTo, TargetValue = token });
            // FirstOrDefault takes the first match, so a token stored in several rows still yields
            // one user.
            Dictionary<string, object> row = db.GetData("SUSERTOKEN", where).FirstOrDefault();
            if (row == null)
                return null;
            // GetData.GetStoreAuth matches this name against SUSERROLE to find the user's roles.
            return new UserData { UserName = row["UserName"].ToString() };
        }
    }
}
