/*
 * Adds an overload that takes a transaction id Guid; implementers must also provide the plain
 * HandleAsync inherited from the base interface.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;
    using System.Threading.Tasks;

    public interface IAsyncQueryHandlerWithTransaction<in TQuery, TOutput> : IAsyncQueryHandler<TQuery, TOutput>
        where TQuery : IQuery<TOutput>
    {
        Task<TOutput> HandleAsync(TQuery parameters, Guid transactionId);
    }
}
