/*
 * Maps a TransactionDto to the IOnlineTransaction that handles its Type. It builds each one
 * through an injected Factory delegate for that type, with the CRM client and the transaction as
 * arguments. Each call returns a new transaction object, six types are handled, and any other
 * value throws.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    using System;

    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;
    using JaltaVan.Mix2WinNext.Music.Interfaces;

    public class OnlineTransactionFactory : IOnlineTransactionFactory
    {
        /// <summary>
        /// Holds the UpdateSettingTransaction factory, which Create uses for
        /// TransactionType.Settings.
        /// </summary>
        private readonly UpdateSettingTransaction.Factory _updateDefinitionTransactionFactory;

        private readonly UploadFileTransaction.Factory _uploadFileTransactionFactory;

        private readonly DownloadFileTransaction.Factory _downloadFileTransactionFactory;

        private readonly DeleteFileTransaction.Factory _deleteFileTransactionFactory;

        private readonly DeleteBrandTransaction.Factory _deleteBrandTransactionFactory;

        private readonly UpdateBrandTransaction.Factory _updateBrandTransactionFactory;

        public OnlineTransactionFactory(
            UpdateSettingTransaction.Factory updateDefinitionTransactionFactory,
            UploadFileTransaction.Factory uploadFileTransactionFactory,
            DownloadFileTransaction.Factory downloadFileTransactionFactory,
            DeleteFileTransaction.Factory deleteFileTransactionFactory,
            DeleteBrandTransaction.Factory deleteBrandTransactionFactory,
            UpdateBrandTransaction.Factory updateBrandTransactionFactory)
        {
            this._updateDefinitionTransactionFactory = updateDefinitionTransactionFactory;
            this._uploadFileTransactionFactory = uploadFileTransactionFactory;
            this._downloadFileTransactionFactory = downloadFileTransactionFactory;
            this._deleteFileTransactionFactory = deleteFileTransactionFactory;
            this._deleteBrandTransactionFactory = deleteBrandTransactionFactory;
            this._updateBrandTransactionFactory = updateBrandTransactionFactory;
        }

        /// <summary>
        /// A parameterless factory delegate, so all six constructor arguments come from whatever
        /// binds it.
        /// </summary>
        public delegate OnlineTransactionFactory Factory();

        public IOnlineTransaction Create(ICrmClient crmClient, TransactionDto transaction)
        {
            // Each case forwards both arguments unchanged, and any other dependencies a
            // transaction class needs are declared by its own constructor.
            switch (transaction.Type)
            {
                case TransactionType.Settings:
                    return this._updateDefinitionTransactionFactory(crmClient, transaction);

                case TransactionType.UploadFile:
                    return this._uploadFileTransactionFactory(crmClient, transaction);

                case TransactionType.DownloadFile:
                    return this._downloadFileTransactionFactory(crmClient, transaction);

                // UploadBrands is handled by UpdateBrandTransaction, not by an upload transaction.
                case TransactionType.UploadBrands:
                    return this._updateBrandTransactionFactory(crmClient, transaction);

                case TransactionType.DeleteFile:
                    return this._deleteFileTransactionFactory(crmClient, transaction);

                case TransactionType.DeleteBrand:
                    return this._deleteBrandTransactionFactory(crmClient, transaction);

                // A Type outside the six cases, such as an enum value with no case here, throws
                // ArgumentOutOfRangeException with no message or parameter name, so no transaction
                // is created and this factory sets no CRM status.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
