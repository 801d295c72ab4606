/*
 * Database administration contract. Drop, backup and restore each take a command object, and the
 * contents of a backup set are read through a query.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Models.Shared.Database;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public interface IDatabaseService
    {
        void Drop(DropDatabaseCommand cmd);
        void Backup(BackupDatabaseCommand cmd);
        void Restore(RestoreDatabaseCommand cmd);
        /// <summary>
        /// Restore overloads differ by command type; this one takes the move variant.
        /// </summary>
        void Restore(RestoreWithMoveDatabaseCommand cmd);
        DatabaseNames GetBackupSetContent(GetBackupSetQuery query);
    }
}
