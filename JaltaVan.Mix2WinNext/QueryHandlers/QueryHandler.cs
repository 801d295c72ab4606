using System.Data.Entity;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    ///     Base class for Query Handlers.
    /// </summary>
    /// <typeparam name="TOutput">The return type of the Query Handler.</typeparam>
    /// <typeparam name="TContext">The DbContext to use.</typeparam>
    public abstract class QueryHandler<TContext, TOutput> : IQueryHandler<TOutput>
        where TContext : DbContext
    {
        private readonly IContextFactory<TContext> _dbContextFactory;

        protected QueryHandler(IContextFactory<TContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public TOutput Handle()
        {
            // A new context is used for each call and disposed before returning, so HandleInternal
            // must materialize its result (for example with ToList). A deferred query returned
            // from it would fail when enumerated.
            using (var context = _dbContextFactory.Create())
            {
                return HandleInternal(context);
            }
        }

        protected abstract TOutput HandleInternal(TContext context);
    }

    /// <summary>
    ///     Base class for Query Handlers.
    /// </summary>
    /// <typeparam name="TInput">The type of param used as input for the query.</typeparam>
    /// <typeparam name="TOutput">The return type of the Query Handler.</typeparam>
    /// <typeparam name="TContext">The DbContext to use.</typeparam>
    public abstract class QueryHandler<TContext, TInput, TOutput> : IQueryHandler<TInput, TOutput>
        where TContext : DbContext
        where TInput : IQuery<TOutput>
    {
        private readonly IContextFactory<TContext> _dbContextFactory;

        protected QueryHandler(IContextFactory<TContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        public TOutput Handle(TInput query)
        {
            // A null query is rejected before any context is created.
            query.ThrowArgumentNullIfNull("query");

            using (var context = _dbContextFactory.Create())
            {
                return HandleInternal(context, query);
            }
        }

        protected abstract TOutput HandleInternal(TContext context, TInput query);
    }
}
