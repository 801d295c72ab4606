// Stands in for SQL Server's catalog view master.sys.databases (the databases of the server, which
// FindExtendedBrandsQueryHandler reads to know which brand databases are there): answers it with the SQLite files of
// the folder that holds the databases (see SqliteConnectionFactory).
namespace Stubs.SqlServer
{
    using System.Data.Common;
    using System.Data.Entity.Infrastructure.Interception;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Turns a query on master.sys.databases into a query of the database names.
    /// </summary>
    public class SqliteCatalogInterceptor : DbCommandInterceptor
    {
        /// <inheritdoc />
        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (command.CommandText.Contains("master.sys.databases") && command.Connection is SQLiteConnection connection)
            {
                var names = Directory.GetFiles(Path.GetDirectoryName(connection.FileName), "*.sqlite").Select(f => $"SELECT '{Path.GetFileNameWithoutExtension(f).Replace("'", "''")}' AS Name");
                command.CommandText = string.Join(" UNION ALL ", names.DefaultIfEmpty("SELECT NULL AS Name WHERE 0"));
            }
        }
    }
}
