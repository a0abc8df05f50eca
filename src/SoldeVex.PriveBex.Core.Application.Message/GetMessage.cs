using System.Collections.Generic;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Core.Application.Message
{
    public static class GetMessage
    {
        /// <summary>
        /// The SMESSAGE text of the code in the language, with the comma-separated parameters filling {0}, {1}, ...;
        /// the text is empty when there is no such message.
        /// </summary>
        public static MessageResult GetMessageWithParam(string code, string language, string parameters)
        {
            IDatabase db = DatabaseFactory.Create();
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "MessageID", Operator = WhereClauseOperator.EqualTo, TargetValue = code });
            where.Add(new WhereClause { FieldName = "Language", Operator = WhereClauseOperator.EqualTo, TargetValue = language });
            Dictionary<string, object> row = db.GetData("SMESSAGE", where).FirstOrDefault();
            string text = row == null ? "" : row["MessageText"].ToString();
            if (!string.IsNullOrEmpty(parameters))
                text = string.Format(text, parameters.Split(','));
            return new MessageResult { text = text };
        }
    }

    public class MessageResult
    {
        public string text { get; set; }
    }
}
