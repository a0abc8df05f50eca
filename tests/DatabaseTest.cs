/*
 * Gives each derived test class its own copy of one template database: the template is built once
 * per run on first use, then copied over the configured database file in every test's constructor.
 * Parallel execution is turned off for the assembly because every test writes the same file path.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Linq;
using SoldeVex.PriveBex.Data.Access;
using StandIns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// Each test starts from its own copy of a database built once, through the stand-in's script
    /// runner, from db/schema.sql and the tests' data scripts (data/*.sql).
    /// </summary>
    public abstract class DatabaseTest
    {
        /// <summary>
        /// Lazy builds the template only once, although every test constructor asks for it.
        /// </summary>
        private static readonly Lazy<string> Template = new Lazy<string>(BuildTemplate);

        protected DatabaseTest()
        {
            DataConfigSection config = (DataConfigSection)ConfigurationManager.GetSection("SolreraDataAccess");
            Directory.CreateDirectory(config.Server);
            // Overwrite is on, so changes one test made are replaced before the next test starts.
            File.Copy(Template.Value, Path.Combine(config.Server, config.Database + ".db"), true);
        }

        private static string BuildTemplate()
        {
            DbProviderFactories.RegisterFactory("SQLServer", SqlServerStandInFactory.Instance);
            string folder = Path.Combine(AppContext.BaseDirectory, "template");
            // A template folder left by an earlier run is removed so the scripts start from
            // nothing.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            StandIns.Program.RunScript(folder, "Template", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
            // Data scripts run after the schema in file name order, so a later script can rely on
            // rows from an earlier one.
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data"), "*.sql").OrderBy(f => f))
                StandIns.Program.RunScript(folder, "Template", File.ReadAllText(file));
            return Path.Combine(folder, "Template.db");
        }
    }
}
