namespace JaltaVan.Mix2WinNext.Music.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Music.Enums;

    /// <summary>
    /// Client of the online CRM web service.
    /// </summary>
    public interface ICrmClient : IDisposable
    {
        LoginDetailsDto GetLoginDetails();

        /// <summary>
        /// Sends the installId given by GetLoginDetails.
        /// </summary>
        void Logout(long installId);

        /// <summary>
        /// Replaces the server's copy of a category with the data set.
        /// </summary>
        void SyncTable(long installId, string category, DataSet dataSet);

        /// <summary>
        /// Adds the data set's rows to the server's copy of a category, updating the rows it already has.
        /// </summary>
        void SyncTableAddUpdate(long installId, string category, DataSet dataSet);

        /// <summary>
        /// Returns the server's Succeed flag. maxDeliveryId is 0 when the server omits it.
        /// </summary>
        bool GetMaxDeliveryID(long installId, out int maxDeliveryId, out string errorMessage);

        IList<TransactionDto> GetTransactions(long installId);

        void ChangeTransactionStatus(long installId, long transactionId, TransactionStatus status, string message);
    }
}
