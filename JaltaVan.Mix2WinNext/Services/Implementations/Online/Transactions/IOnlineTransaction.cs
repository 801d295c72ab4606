/*
 * Pairs a runnable transaction contract with a factory that builds one from an ICrmClient and a
 * TransactionDto.
 */
using JaltaVan.Mix2WinNext.Music.DTO;
using JaltaVan.Mix2WinNext.Music.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions
{
    public interface IOnlineTransaction
    {
        void Processs();
    }

    public interface IOnlineTransactionFactory
    {
        IOnlineTransaction Create(ICrmClient crmClient, TransactionDto transaction);
    }
}
