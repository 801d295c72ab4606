/*
 * Backs up the main and log databases when no backup exists yet for the current day, either on
 * request or on a 24-hour timer. Each run uses the latest backup file's name to get the last
 * backup date and then asks the backup helper to prune old files. An interlocked counter lets only
 * one run proceed at a time, so overlapping calls from the timer and callers are skipped rather
 * than queued. Dispose releases the timer, and a later StartScheduledDatabaseBackups call creates
 * a new one.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums;
using JaltaVan.Mix2WinNext.Services.Contracts.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class DatabaseBackupService : IDatabaseBackupService, IDisposable
    {
        private readonly ICommandHandler<BackupDatabaseCommand> _backupDatabaseCommandHandler;
        private readonly IBackupFilesHelper _backupFilesHelper;

        private System.Timers.Timer _timer;
        /// <summary>
        /// Count of callers currently inside BackupDatabases; only the caller that raises it from 0
        /// to 1 does any backup work.
        /// </summary>
        private int _inUseCount = 0;

        public DatabaseBackupService(ICommandHandler<BackupDatabaseCommand> backupDatabaseCommandHandler, IBackupFilesHelper backupFilesHelper)
        {
            _backupDatabaseCommandHandler = backupDatabaseCommandHandler;
            _backupFilesHelper = backupFilesHelper;
        }

        /// <summary>
        /// Backup the databases if necessary
        /// </summary>
        public void BackupDatabases()
        {
            try
            {
                // A concurrent second caller sees 2, skips the backup and returns at once; the
                // finally block always restores the count, even when a backup throws.
                if (Interlocked.Increment(ref _inUseCount) == 1)
                {
                    BackUpDatabase(DatabaseType.Main);
                    BackUpDatabase(DatabaseType.Logs);
                }
            }
            finally
            {
                Interlocked.Decrement(ref _inUseCount);
            }
        }

        public void StartScheduledDatabaseBackups()
        {
            // The timer and its handler are created only once, so repeated start calls do not
            // attach duplicate Elapsed handlers.
            if (_timer == null)
            {
                // 24 × 60 × 60 × 1000 = 86,400,000 ms; the first scheduled backup fires one full
                // interval after Start, not immediately.
                const double TwentyFourHours = 24 * 60 * 60 * 1000;
                _timer = new System.Timers.Timer(TwentyFourHours);
                _timer.Elapsed += (sender, e) => BackupDatabases();
            }
            _timer.Start();
        }

        public void StopScheduledDatabaseBackups()
        {
            _timer?.Stop();
        }

        private void BackUpDatabase(DatabaseType databaseType)
        {
            // A parsed date carries no time of day, so the Today comparison allows at most one
            // backup per calendar day; a missing file forces a backup.
            DateTime? lastDateBackup = GetBackupDate(_backupFilesHelper.GetLatestBackupFile(databaseType));
            if (!lastDateBackup.HasValue || DateTime.Today > lastDateBackup.Value)
            {
                _backupDatabaseCommandHandler.Handle(new BackupDatabaseCommand(databaseType, null));
            }

            // Pruning runs after every check, whether or not a new backup was made.
            _backupFilesHelper.DeleteUnnecessaryBackupFiles(databaseType, 5);
        }

        private DateTime? GetBackupDate(FileInfo backupFile)
        {
            DateTime? backupDate = null;
            if (backupFile != null)
            {
                const string DateFormat = "yyyyMMdd";

                string fileName = Path.GetFileNameWithoutExtension(backupFile.FullName);
                // Takes the last eight characters of the name without extension as the date; a
                // shorter name or non-digit text makes Substring or ParseExact throw, and the
                // exception reaches the caller.
                string dateBackupString = fileName.Substring(fileName.Length - DateFormat.Length);

                backupDate = DateTime.ParseExact(dateBackupString, DateFormat, CultureInfo.InvariantCulture);
            }
            return backupDate;
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
