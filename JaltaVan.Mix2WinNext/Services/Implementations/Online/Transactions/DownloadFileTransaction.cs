/*
 * Runs a DownloadFile online transaction: it opens a file-transfer client from the online
 * settings, asks it to download the file described by the transaction, and reports Transfered or
 * Failed to the CRM client from the result's IsDone flag and Message. Settings are read once, when
 * the transaction is built, so later settings changes do not reach an existing instance.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    public class DownloadFileTransaction : IOnlineTransaction
    {
        private ICrmClient _crmClient;

        private TransactionDto _transaction;

        private readonly ILogger _logger;

        private JaltaVan.Mix2WinNext.Music.FileTransferClient.Factory _fileTransferClientFactory;

        private readonly OnlineSettings Settings;

        public DownloadFileTransaction(ICrmClient crmClient, TransactionDto transaction, ILogger logger, JaltaVan.Mix2WinNext.Music.FileTransferClient.Factory fileTransferClientFactory, OnlineSettings.Factory onlinesettingsFactory)
        {
            this._crmClient = crmClient;
            this._transaction = transaction;
            this._logger = logger;
            this._fileTransferClientFactory = fileTransferClientFactory;

            this.Settings = onlinesettingsFactory();
        }

        public void Processs()
        {
            this._logger.Info($"execute transaction:{this._transaction.Id}: Download file  {this._transaction.FileDestination.Name}", LogCategory.Event.ToString());

            FileTransferResultDto result = this.DownloadFile();
            
            // The result message is passed through unchanged for both outcomes, and an exception
            // from DownloadFile is not caught here, so it leaves the CRM status unchanged.
            this._crmClient.ChangeTransactionStatus(this._transaction.InstallId, this._transaction.Id, result.IsDone ? TransactionStatus.Transfered : TransactionStatus.Failed, result.Message);
        }

        private FileTransferResultDto DownloadFile()
        {
            this._logger.Info($"Download of {this._transaction.FileDestination.Name} to {this._transaction.FileDestination.DirectoryName} started.", LogCategory.Event.ToString());

            FileTransferResultDto result;

            // The client gets the URL, account, encrypted password, Mix2WinNextID, the
            // transaction's InstallId and a proxy, and it is disposed before the result is logged
            // or reported.
            using (IFileTransferClient fileTransferClient = this._fileTransferClientFactory(this.Settings.FtaUrl, this.Settings.UserEmail, this.Settings.EncryptedPassword, this.Settings.Mix2WinNextID, this._transaction.InstallId, Settings.CreateWebProxy()))
            {
                result = fileTransferClient.DownloadFile(this._transaction);
            }

            // A false IsDone is only logged here as a warning with its reason; the CRM status is
            // set afterwards by Processs.
            if (!result.IsDone)
            {
                this._logger.Log(LogLevel.Warning, $"Download of {this._transaction.FileDestination.Name} to {this._transaction.FileDestination.DirectoryName} failed. Reason: {result.Message}", LogCategory.Event.ToString());
            }
            else
            {
                this._logger.Info($"Download of {this._transaction.FileDestination.Name} to {this._transaction.FileDestination.DirectoryName} completed succesfully.", LogCategory.Event.ToString());
            }
            return result;
        }

        public delegate DownloadFileTransaction Factory(ICrmClient crmClient, TransactionDto transaction);
    }
}
