// The host's part for a try from the command line: loads a data set by name, as the product's data
// service does, and prints each row it returns as one line of JSON.
//   dotnet run --project example -- PDSTMABSENTYPE 10000001
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using SoldeVex.PriveBex.Implementation.Data.Element.OBDELIA;
using StandIns;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: <data set> [_params]");
                return 2;
            }
            DbProviderFactories.RegisterFactory("SQLServer", SqlServerStandInFactory.Instance);
            MethodInfo method = typeof(LoadDataSet).GetMethod(args[0]);
            object result = method.Invoke(method.IsStatic ? null : LoadDataSet.Instance, new object[] { args.Length > 1 ? args[1] : "" });
            if (result is byte[])
                Console.WriteLine(Encoding.UTF8.GetString((byte[])result));
            else
                foreach (Dictionary<string, object> row in (IEnumerable<Dictionary<string, object>>)result)
                    Console.WriteLine(JsonSerializer.Serialize(row.ToDictionary(c => c.Key, c => c.Value is DBNull ? null : c.Value)));
            return 0;
        }
    }
}
