using System;
using System.Data.Entity;
using System.Data.SqlClient;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;

namespace JaltaVan.Mix2WinNext.CommandHandlers.Common
{
    /// <summary>
    /// Links the SQL Server instance of the user database to another instance while it lives, so that stored
    /// procedures can reach the other instance's databases as [instance].[database].
    /// </summary>
    public sealed class LinkedServer : IDisposable
    {
        private readonly UserDbContext _context;
        private readonly string _serverName;

        /// <summary>
        /// Adds the linked server unless it exists already.
        /// </summary>
        /// <param name="context">The user database context whose instance gets the link.</param>
        /// <param name="instance">The instance to link to.</param>
        public LinkedServer(UserDbContext context, ConnectionStrings.Instance instance)
        {
            _context = context;
            // The instance name serves as the linked server's name and as the first part of
            // four-part names.
            _serverName = ConnectionStrings.GetInstanceName(instance);
            // This runs without a transaction because adding a linked server is a server-level
            // change. IF NOT EXISTS keeps it from failing when the link already exists.
            _context.Database.ExecuteSqlCommand(
                TransactionalBehavior.DoNotEnsureTransaction,
                "IF NOT EXISTS (SELECT 1 FROM sys.servers WHERE name = @server) EXEC sp_addlinkedserver @server = @server, @srvproduct = N'SQL Server'",
                new SqlParameter("@server", _serverName));
        }

        /// <summary>
        /// Drops the linked server with its logins.
        /// </summary>
        public void Dispose()
        {
            // Disposing drops the link even when it existed before this object was created.
            _context.Database.ExecuteSqlCommand(
                TransactionalBehavior.DoNotEnsureTransaction,
                "IF EXISTS (SELECT 1 FROM sys.servers WHERE name = @server AND is_linked = 1) EXEC sp_dropserver @server = @server, @droplogins = 'droplogins'",
                new SqlParameter("@server", _serverName));
        }
    }
}
