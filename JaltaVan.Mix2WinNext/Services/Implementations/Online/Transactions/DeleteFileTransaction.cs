/*
 * Handles a DeleteFile online transaction by logging it and reporting it to the CRM client as
 * Failed with the message "Unknown transaction type"; no file is touched.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    public class DeleteFileTransaction : IOnlineTransaction
    {
        private ICrmClient _crmClient;

        private TransactionDto _transaction;

        private readonly ILogger _logger;

        public DeleteFileTransaction(ICrmClient crmClient, TransactionDto transaction, ILogger logger)
        {
            this._crmClient = crmClient;
            this._transaction = transaction;
            _logger = logger;
        }

        public void Processs()
        {
            _logger.Info($"execute transaction:{_transaction.Id}: Delete file.", LogCategory.Event.ToString());

            // The status is Failed on every call, whatever the transaction holds, so each
            // DeleteFile transaction ends as failed for the CRM.
            _crmClient.ChangeTransactionStatus(_transaction.InstallId, _transaction.Id, TransactionStatus.Failed, "Unknown transaction type");
        }

        public delegate DeleteFileTransaction Factory(ICrmClient crmClient, TransactionDto transaction);
    }
}
