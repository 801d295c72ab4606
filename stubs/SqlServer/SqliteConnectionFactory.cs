// Stands in for SQL Server: maps a SQL Server connection string's database (Initial Catalog / Database /
// AttachDbFilename) to a SQLite file <database>.sqlite in the folder the setting "SqliteDatabaseFolder" names (or
// Folder, where a run points it at another installation's databases).
namespace Stubs.SqlServer
{
    using System;
    using System.Configuration;
    using System.Data.Common;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;
    using System.Data.SQLite;
    using System.IO;

    /// <summary>
    /// Creates the SQLite connection of a SQL Server connection string.
    /// </summary>
    public class SqliteConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// Gets or sets the folder of the databases in place of the setting "SqliteDatabaseFolder" (null: the setting).
        /// </summary>
        public static string Folder { get; set; }

        /// <inheritdoc />
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            var database = nameOrConnectionString;
            if (nameOrConnectionString.Contains("="))
            {
                var builder = new SqlConnectionStringBuilder(nameOrConnectionString);
                database = string.IsNullOrEmpty(builder.InitialCatalog) ? Path.GetFileNameWithoutExtension(builder.AttachDBFilename) : builder.InitialCatalog;
            }

            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Folder ?? ConfigurationManager.AppSettings["SqliteDatabaseFolder"] ?? "Databases");
            Directory.CreateDirectory(folder);
            return new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path.Combine(folder, database + ".sqlite"), BinaryGUID = false }.ConnectionString);
        }
    }
}
