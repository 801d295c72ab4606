/*
 * Drops the database whose name the command carries by handing it to the injected IDatabaseHelper;
 * no context or transaction is involved.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Data;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class DeleteBrandDatabaseCommandHandler : ICommandHandler<DeleteBrandDatabaseCommand>
    {
        private readonly IDatabaseHelper _databaseHelper;

        public DeleteBrandDatabaseCommandHandler(IDatabaseHelper databaseHelper)
        {
            _databaseHelper = databaseHelper;
        }

        public void Handle(DeleteBrandDatabaseCommand command)
        {
            // A null command is rejected before anything reaches the helper.
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            _databaseHelper.DropDatabase(command.DatabaseName);
        }
    }
}
