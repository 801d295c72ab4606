/*
 * Runs two timed jobs against the online services. Each hourly tick runs an online sync and then
 * the transactions the CRM server queued for this installation. A daily job uploads the latest
 * backups of the chosen databases. The constructor sets both schedulers' intervals and hooks their
 * Elapsed events. Start, or the two Schedule methods, start the schedulers, and Stop or Dispose
 * stop them. Each job builds fresh settings from the factory, returns quietly when online settings
 * or login details are missing or wrong, and logs its failures instead of throwing them.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Services.Contracts.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions;
    using JaltaVan.Mix2WinNext.Services.Scheduling;

    /// <summary>
    /// Mix2Win Online ("Music"): synchronizes the installation with the CRM server and carries out the transactions
    /// the server queued for it (every hour), and uploads the latest database backups (every day).
    /// </summary>
    public class MusicService : IMusicService, IDisposable
    {
        /// <summary>
        /// 60 × 60 × 1000 = 3,600,000. The day constant is 24 times that, 86,400,000.
        /// </summary>
        private const double OneHour = 60 * 60 * 1000;
        private const double TwentyFourHours = 24 * OneHour;
        private const string BackupUploadDestination = "Backup";

        private readonly OnlineSettings.Factory _onlineSettingsFactory;
        private readonly OnlineSync.OnlineSync.Factory _onlineSyncFactory;
        private readonly JaltaVan.Mix2WinNext.Music.CrmClient.Factory _crmClientFactory;
        private readonly JaltaVan.Mix2WinNext.Music.FileTransferClient.Factory _fileTransferClientFactory;
        private readonly IOnlineTransactionFactory _transactionFactory;
        private readonly IBackupFilesHelper _backupFilesHelper;
        private readonly IScheduler _transactionScheduler;
        private readonly IScheduler _backupUploadScheduler;
        private readonly ILogger _logger;

        public MusicService(
            OnlineSettings.Factory onlineSettingsFactory,
            OnlineSync.OnlineSync.Factory onlineSyncFactory,
            JaltaVan.Mix2WinNext.Music.CrmClient.Factory crmClientFactory,
            JaltaVan.Mix2WinNext.Music.FileTransferClient.Factory fileTransferClientFactory,
            IOnlineTransactionFactory transactionFactory,
            IBackupFilesHelper backupFilesHelper,
            IScheduler transactionScheduler,
            IScheduler backupUploadScheduler,
            ILogger logger)
        {
            this._onlineSettingsFactory = onlineSettingsFactory;
            this._onlineSyncFactory = onlineSyncFactory;
            this._crmClientFactory = crmClientFactory;
            this._fileTransferClientFactory = fileTransferClientFactory;
            this._transactionFactory = transactionFactory;
            this._backupFilesHelper = backupFilesHelper;
            this._transactionScheduler = transactionScheduler;
            this._backupUploadScheduler = backupUploadScheduler;
            this._logger = logger;

            // Only the intervals and handlers are set here. The schedulers are started by Start or
            // the Schedule methods.
            this._transactionScheduler.Interval = OneHour;
            // The hourly tick runs the sync before the transactions; see
            // SyncAndProcessTransactions.
            this._transactionScheduler.Elapsed += (sender, e) => this.SyncAndProcessTransactions();
            this._backupUploadScheduler.Interval = TwentyFourHours;
            this._backupUploadScheduler.Elapsed += (sender, e) => this.UploadDatabaseBackups();
        }

        public bool CheckConnection()
        {
            return this._onlineSettingsFactory().CheckConnection();
        }

        /// <summary>
        /// Uploads the latest backups of the databases the Music settings name.
        /// </summary>
        public void UploadDatabaseBackups()
        {
            try
            {
                var settings = this._onlineSettingsFactory();
                // Nothing is uploaded unless online settings exist and backup upload is
                // configured.
                if (!settings.HasOnlineSettings() || !settings.HasDatabaseBackUpUploadConfigured())
                {
                    return;
                }

                var loginDetails = settings.GetLoginDetails();
                if (!settings.HasCorrectLoginDetails(loginDetails))
                {
                    return;
                }

                // Main is uploaded before User. With neither flag set the list is empty, but the
                // client below is still created and disposed.
                var databases = new List<DatabaseType>();
                if (settings.ShouldBackUpMain)
                {
                    databases.Add(DatabaseType.Main);
                }

                if (settings.ShouldBackUpUser)
                {
                    databases.Add(DatabaseType.User);
                }

                // One client, and so one set of credentials and one proxy, serves every upload in
                // the run.
                using (var fileTransferClient = this._fileTransferClientFactory(settings.FtaUrl, settings.UserEmail, settings.EncryptedPassword, settings.Mix2WinNextID, loginDetails.InstallId, settings.CreateWebProxy()))
                {
                    foreach (var database in databases)
                    {
                        var backup = this._backupFilesHelper.GetLatestBackupFile(database);
                        // A database with no backup is logged and skipped, and the others are
                        // still uploaded.
                        if (backup == null)
                        {
                            this._logger.Info($"No {database} database backup to upload.", LogCategory.Pusher.ToString());
                            continue;
                        }

                        var result = fileTransferClient.UploadFile(backup, BackupUploadDestination);
                        // An upload that is not done is logged as a warning rather than thrown, so
                        // the next database is still tried.
                        this._logger.Log(result.IsDone ? LogLevel.Info : LogLevel.Warn, $"Upload of {backup.Name}: {result.Message}", LogCategory.Pusher.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from reading settings or creating the client, ends
                // the run with one log entry. Uploads finished before it stay done.
                this._logger.LogError(e, "Database backup upload failed", LogCategory.Pusher.ToString());
            }
        }

        public void ScheduleDatabaseBackupUploads()
        {
            this._backupUploadScheduler.Start();
        }

        /// <summary>
        /// Carries out the transactions the CRM server queued for this installation and reports their status.
        /// </summary>
        public void ProcessTransactions()
        {
            try
            {
                var settings = this._onlineSettingsFactory();
                if (!settings.HasOnlineSettings())
                {
                    return;
                }

                var loginDetails = settings.GetLoginDetails();
                if (!settings.HasCorrectLoginDetails(loginDetails))
                {
                    return;
                }

                using (var crmClient = this._crmClientFactory(settings.CrmUrl, settings.UserEmail, settings.EncryptedPassword, settings.Mix2WinNextID, settings.CreateWebProxy()))
                {
                    // Each transaction runs in its own try. A failing one is reported to the
                    // server as Failed with its message, and the next transaction still runs.
                    foreach (var transaction in crmClient.GetTransactions(loginDetails.InstallId))
                    {
                        try
                        {
                            this._transactionFactory.Create(crmClient, transaction).Processs();
                        }
                        catch (Exception e)
                        {
                            this._logger.LogError(e, $"Transaction {transaction.Id} failed", LogCategory.Pusher.ToString());
                            // If reporting the failure throws, the outer catch ends the run and
                            // Logout is not reached.
                            crmClient.ChangeTransactionStatus(loginDetails.InstallId, transaction.Id, TransactionStatus.Failed, e.Message);
                        }
                    }

                    // Logout happens once, after all transactions have been handled.
                    crmClient.Logout(loginDetails.InstallId);
                }
            }
            catch (Exception e)
            {
                this._logger.LogError(e, "Processing the online transactions failed", LogCategory.Pusher.ToString());
            }
        }

        public void ScheduleTransactions()
        {
            this._transactionScheduler.Start();
        }

        public void Start()
        {
            this.ScheduleTransactions();
            this.ScheduleDatabaseBackupUploads();
        }

        public void Stop()
        {
            // Both schedulers are stopped. Dispose does nothing beyond this.
            this._transactionScheduler.Stop();
            this._backupUploadScheduler.Stop();
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void SyncAndProcessTransactions()
        {
            // The sync gets its own fresh settings object. An exception from Sync is not caught
            // here, so ProcessTransactions does not run on that tick.
            this._onlineSyncFactory().Sync(this._onlineSettingsFactory());
            this.ProcessTransactions();
        }
    }
}
