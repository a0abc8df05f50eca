/*
 * Each SendMail call runs three separate PCMEPAPPCONFIG queries through the database passed to the
 * constructor, builds an SmtpClient and a MailMessage from the results, sends the message and
 * disposes both; nothing is cached between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using SoldeVex.PriveBex.Data.Access;

namespace SoldeVex.PriveBex.Core.MailUtility
{
    /// <summary>
    /// Sends mail through the SMTP server that the active PCMEPAPPCONFIG rows MAILSMTPHOST, MAILSMTPPORT
    /// and MAILFROM name.
    /// </summary>
    public class MailUtility
    {
        private readonly IDatabase db;

        public MailUtility(IDatabase db)
        {
            this.db = db;
        }

        public void SendMail(string to, string subject, string body)
        {
            // Changed configuration rows take effect on the next mail; int.Parse throws
            // FormatException when MAILSMTPPORT is not a whole number.
            using (SmtpClient client = new SmtpClient(ConfigValue("MAILSMTPHOST"), int.Parse(ConfigValue("MAILSMTPPORT"))))
            using (MailMessage message = new MailMessage(ConfigValue("MAILFROM"), to, subject, body))
            {
                client.Send(message);
            }
        }

        private string ConfigValue(string name)
        {
            List<WhereClause> where = new List<WhereClause>();
            where.Add(new WhereClause { FieldName = "ConfigName", Operator = WhereClauseOperator.EqualTo, TargetValue = name });
            where.Add(new WhereClause { FieldName = "Active", Operator = WhereClauseOperator.EqualTo, TargetValue = "1" });
            // First() throws InvalidOperationException when no active row has the name, so a
            // missing setting fails the call before anything is sent; Active is matched as the
            // text "1".
            return db.GetData("PCMEPAPPCONFIG", where).First()["Value"].ToString();
        }
    }
}
