/*
 * Carries out one brand-update transaction by logging it and then reporting it to the CRM as
 * confirmed, with a status message built from the transaction's table name.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    public class UpdateBrandTransaction : IOnlineTransaction
    {
        /// <summary>
        /// Client used to send the status change back to the server.
        /// </summary>
        private ICrmClient _crmClient;
        private TransactionDto _transaction;
        private readonly ILogger _logger;

        public UpdateBrandTransaction(ICrmClient crmClient, TransactionDto transaction, ILogger logger)
        {
            this._crmClient = crmClient;
            this._transaction = transaction;
            this._logger = logger;
        }

        public void Processs()
        {
            string message = string.Format("execute transaction:{0}: Update brand {1}.", this._transaction.Id, this._transaction.TableName);
            this._logger.Info(message, LogCategory.Pusher.ToString());

            // The transaction is identified by its install id and id; the status text reuses
            // TableName, so TableName "X" sends "Brand X updated".
            this._crmClient.ChangeTransactionStatus(this._transaction.InstallId, this._transaction.Id, TransactionStatus.Confirmed, string.Format("Brand {0} updated", this._transaction.TableName));
        }

        /// <summary>
        /// Takes only the client and the transaction; the logger has to come from whatever builds
        /// the instance.
        /// </summary>
        public delegate UpdateBrandTransaction Factory(ICrmClient crmClient, TransactionDto transaction);
    }
}
