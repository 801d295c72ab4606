/*
 * Async handler contracts in two forms: one takes no input, and the other takes a query whose
 * declared result type must match TOutput.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Threading.Tasks;

    public interface IAsyncQueryHandler<TOutput>
    {
        Task<TOutput> HandleAsync();
    }

    public interface IAsyncQueryHandler<in TQuery, TOutput>
        where TQuery : IQuery<TOutput>
    {
        Task<TOutput> HandleAsync(TQuery parameters);
    }
}
