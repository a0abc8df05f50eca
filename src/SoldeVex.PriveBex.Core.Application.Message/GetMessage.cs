using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Core.Application.Message
{
    public static class GetMessage
    {
        /// <summary>
        /// The SMESSAGE text of the code in the language; the text is empty when there is no such message.
        /// </summary>
        public static MessageResult GetMessageWithParam(string code, string language, string parameters)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "MessageID", Operator = WhereClauseOperator.EqualTo, TargetValue = code });
            where.Add(new WhereClause { FieldName = "Language", Operator = WhereClauseOperator.EqualTo, TargetValue = language });
            Dictionary<string, object> row = db.GetData("SMESSAGE", where).FirstOrDefault();
            return new MessageResult { text = row == null ? "" : row["MessageText"].ToString() };
        }
    }

    public class MessageResult
    {
        public string text { get; set; }
    }
}
