/*
 * Backs up the database named in the command into the command's directory by delegating to the
 * injected IDatabaseHelper.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Data;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class BackupDatabaseCommandHandler : ICommandHandler<BackupDatabaseCommand>
    {
        private readonly ILogger _logger;
        private readonly IDatabaseHelper _databaseHelper;

        public BackupDatabaseCommandHandler(ILogger logger, IDatabaseHelper databaseHelper)
        {
            _logger = logger;
            _databaseHelper = databaseHelper;
        }

        public void Handle(BackupDatabaseCommand command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            // The backup runs synchronously through the helper, and the third argument is passed
            // as true for every request.
            _databaseHelper.BackupDatabase(command.DatabaseName, command.Directory, true);
        }
    }
}
