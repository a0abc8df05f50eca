using System.Configuration;

namespace SoldeVex.PriveBex.Data.Access
{
    /// <summary>
    /// The SolreraDataAccess section of the host's configuration: which ADO.NET provider to use and
    /// where the database is.
    /// </summary>
    public class DataConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("DatabaseType")]
        public string DatabaseType { get { return (string)this["DatabaseType"]; } }

        [ConfigurationProperty("Server")]
        public string Server { get { return (string)this["Server"]; } }

        [ConfigurationProperty("Database")]
        public string Database { get { return (string)this["Database"]; } }

        [ConfigurationProperty("User")]
        public string User { get { return (string)this["User"]; } }

        [ConfigurationProperty("Password")]
        public string Password { get { return (string)this["Password"]; } }
    }
}
