/*
 * Handles a TemporarilyBackupDatabaseCommand by asking the injected IDatabaseHelper to back up the
 * database named in the command. The supplied MainDbContext is not used.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class TemporarilyBackupDatabaseCommandHandler : CommandHandler<MainDbContext, TemporarilyBackupDatabaseCommand>
    {
        private readonly IDatabaseHelper _databaseHelper;

        public TemporarilyBackupDatabaseCommandHandler(IDatabaseHelper databaseHelper, IContextFactory<MainDbContext> mainDbContext)
            : base(mainDbContext)
        {
            _databaseHelper = databaseHelper;
        }

        protected override void HandleInternal(TemporarilyBackupDatabaseCommand command, MainDbContext context)
        {
            // The backup is written to the application's temporary files folder from AppSettings.
            _databaseHelper.BackupDatabase(command.DatabaseName, AppSettings.TempFilesFolder, false);
        }
    }
}
