namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    /// <summary>
    /// Interface for backing up the user and main database.
    /// </summary>
    public interface IDatabaseBackupService : IDisposable
    {
        /// <summary>
        /// Backups the main and user databases.
        /// </summary>
        void BackupDatabases();

        /// <summary>
        /// Starts the scheduled database backups.
        /// </summary>
        void StartScheduledDatabaseBackups();

        /// <summary>
        /// Stops the scheduled database backups.
        /// </summary>
        void StopScheduledDatabaseBackups();
    }
}
