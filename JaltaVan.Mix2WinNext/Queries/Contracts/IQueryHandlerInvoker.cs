/*
 * Single entry point that runs a query and returns its result as a Task. Its overloads cover no
 * query, a query, and a query with a transaction id.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using System.Threading.Tasks;

    public interface IQueryHandlerInvoker
    {
        Task<TResult> InvokeAsync<TResult>();

        Task<TResult> InvokeAsync<TResult>(IQuery<TResult> query);

        Task<TResult> InvokeAsync<TResult>(IQuery<TResult> query, Guid transactionId);
    }
}
