// Command line of the stand-ins:
//   sql <folder> <database> <script.sql>...  runs each script's batches (split on GO lines) into <folder>/<database>.db,
//                                            printing the rows that they select
//   smtp <port> <folder>                     runs the SMTP stand-in on 127.0.0.1:<port>, writing each message to <folder>
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace StandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "sql")
            {
                foreach (string file in args.Skip(3))
                    RunScript(args[1], args[2], File.ReadAllText(file));
                return 0;
            }
            if (args.Length == 3 && args[0] == "smtp")
            {
                SmtpStandIn.Run(args.Skip(1).ToArray());
                return 0;
            }
            Console.Error.WriteLine("usage: sql <folder> <database> <script.sql>... | smtp <port> <folder>");
            return 2;
        }

        /// <summary>Runs a script's batches, split on lines that hold only GO, into one database and prints the rows they select.</summary>
        public static void RunScript(string folder, string database, string script)
        {
            using (DbConnection connection = SqlServerStandInFactory.Instance.CreateConnection())
            {
                connection.ConnectionString = "Data Source=" + folder + ";Initial Catalog=" + database;
                connection.Open();
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length == 0)
                        continue;
                    using (DbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = batch;
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                while (reader.Read())
                                    Console.WriteLine(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetName(i) + "=" + reader.GetValue(i))));
                            }
                            while (reader.NextResult());
                        }
                    }
                }
            }
        }
    }
}
