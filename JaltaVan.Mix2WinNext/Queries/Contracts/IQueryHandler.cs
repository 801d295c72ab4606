/*
 * Synchronous handler contracts in the same two shapes as the async ones, with and without a
 * query. Both are marked Obsolete, so each use draws a warning naming the async replacement.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System;

    [Obsolete("Use IAsyncQueryHandler<> instead")]
    public interface IQueryHandler<out TOutput>
    {
        TOutput Handle();
    }

    [Obsolete("Use IAsyncQueryHandler<,> instead")]
    public interface IQueryHandler<in TQuery, out TOutput>
        where TQuery : IQuery<TOutput>
    {
        TOutput Handle(TQuery query);
    }
}
