/*
 * Passes database drop, backup, restore and backup-set lookups to injected handlers, with one
 * handler for each command or query type. Each public method hands its argument straight to the
 * matching handler and returns what that handler returns. All database work, checks and error
 * handling happen inside the handlers. The service keeps no state beyond the handler references
 * set once in the constructor, so one instance can serve any number of calls in any order.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Models.Shared.Database;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class DatabaseService : IDatabaseService
    {
        private readonly ICommandHandler<RestoreDatabaseCommand> _restoreDatabaseCommandHandler;
        private readonly ICommandHandler<RestoreWithMoveDatabaseCommand> _restoreWithMoveDatabaseCommandHandler;
        private readonly ICommandHandler<BackupDatabaseCommand> _backupDatabaseCommandHandler;
        private readonly IQueryHandler<GetBackupSetQuery, DatabaseNames> _getBackupSetQueryHandler;
        private readonly ICommandHandler<DropDatabaseCommand> _dropDatabaseCommandHandler;

        public DatabaseService(ICommandHandler<RestoreDatabaseCommand> restoreDatabaseCommandHandler,
                               ICommandHandler<RestoreWithMoveDatabaseCommand> restoreWithMoveDatabaseCommandHandler,
                               ICommandHandler<BackupDatabaseCommand> backupDatabaseCommandHandler,
                               ICommandHandler<DropDatabaseCommand> dropDatabaseCommandHandler,
                               IQueryHandler<GetBackupSetQuery, DatabaseNames> getBackupSetQueryHandler)
        {
            _restoreDatabaseCommandHandler = restoreDatabaseCommandHandler;
            _restoreWithMoveDatabaseCommandHandler = restoreWithMoveDatabaseCommandHandler;
            _dropDatabaseCommandHandler = dropDatabaseCommandHandler;
            _backupDatabaseCommandHandler = backupDatabaseCommandHandler;
            _getBackupSetQueryHandler = getBackupSetQueryHandler;
        }

        public void Drop(DropDatabaseCommand cmd)
        {
            _dropDatabaseCommandHandler.Handle(cmd);
        }

        public void Backup(BackupDatabaseCommand cmd)
        {
            _backupDatabaseCommandHandler.Handle(cmd);
        }

        /// <summary>
        /// The two Restore overloads are chosen at compile time by the command's static type. A
        /// RestoreWithMoveDatabaseCommand therefore goes to its own handler and never reaches the
        /// plain restore handler.
        /// </summary>
        public void Restore(RestoreDatabaseCommand cmd)
        {
            _restoreDatabaseCommandHandler.Handle(cmd);
        }

        public void Restore(RestoreWithMoveDatabaseCommand cmd)
        {
            _restoreWithMoveDatabaseCommandHandler.Handle(cmd);
        }

        /// <summary>
        /// The handler's DatabaseNames result is passed back as is; nothing here checks it for null
        /// or empty.
        /// </summary>
        public DatabaseNames GetBackupSetContent(GetBackupSetQuery query)
        {
            return _getBackupSetQueryHandler.Handle(query);
        }
    }
}
