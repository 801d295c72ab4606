using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Base class for async context query handlers without parameters
    /// </summary>
    public abstract class AsyncContextQueryHandler<TContext, TOutput> : IAsyncQueryHandler<TOutput> where TContext : IDisposable
    {
        /// <summary>
        /// Factory for creating the disposable context
        /// </summary>
        private readonly IContextFactory<TContext> _contextFactory;

        /// <summary>
        /// Handles the query asynchronously - Allows for partial function application.
        /// </summary>
        /// <param name="context">The brand context.</param>
        /// <returns>The handler function with incomplete params</returns>
        protected abstract Task<TOutput> HandleInternalAsync(TContext context);

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncContextQueryHandler{TContext, TOutput}"/> class.
        /// </summary>
        protected AsyncContextQueryHandler(IContextFactory<TContext> contextFactory)
        {
            // Only the factory is kept, not a context, so every HandleAsync call gets a fresh
            // context.
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Handles the query asynchronously
        /// </summary>
        /// <returns>The output result</returns>
        public async Task<TOutput> HandleAsync()
        {
            // The await sits inside the using block so the context stays open until the query has
            // finished. Returning the task without awaiting it would dispose the context while the
            // query is still running.
            using (var context = _contextFactory.Create())
            {
                return await HandleInternalAsync(context).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Base class for async context query handlers
    /// </summary>
    public abstract class AsyncContextQueryHandler<TContext, TInput, TOutput> :
        IAsyncQueryHandlerWithTransaction<TInput, TOutput> where TContext : IDisposable where TInput : IQuery<TOutput>
    {
        /// <summary>
        /// Factory for creating the disposable context
        /// </summary>
        private readonly IContextFactory<TContext> _contextFactory;

        /// <summary>
        /// Handles the query asynchronously - Allows for partial function application.
        /// </summary>
        /// <param name="context">The brand context.</param>
        /// <param name="query">The input query.</param>
        /// <returns>The handler function with incomplete params</returns>
        protected abstract Task<TOutput> HandleInternalAsync(TContext context, TInput query);

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncContextQueryHandler{TContext, TInput, TOutput}"/> class.
        /// </summary>
        protected AsyncContextQueryHandler(IContextFactory<TContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Handles the query asynchronously
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>
        /// The output result
        /// </returns>
        public async Task<TOutput> HandleAsync(TInput parameters)
        {
            parameters.ThrowArgumentNullIfNull(nameof(parameters));
            // Only BrandQuery inputs pick a brand database. Any other query type, or a null
            // DatabaseName, passes an empty name to the factory. A BrandQuery must have non-null
            // ExtendedBrand and MainBrand, or this line throws.
            var brandDatabaseName = (parameters as BrandQuery<TOutput>)?.ExtendedBrand.MainBrand.DatabaseName
                                        ?? string.Empty;

            // The context is disposed when the awaited result returns, so derived handlers must
            // load everything they need before completing.
            using (var context = _contextFactory.Create(brandDatabaseName))
            {
                return await HandleInternalAsync(context, parameters).ConfigureAwait(false);
            }
        }

        public async Task<TOutput> HandleAsync(TInput parameters, Guid transactionId)
        {
            parameters.ThrowArgumentNullIfNull(nameof(parameters));
            // Only the transaction id is passed, not the brand database name. This context is not
            // wrapped in using, so this overload leaves it open after the query.
            var context = _contextFactory.Create(transactionId: transactionId);
            return await HandleInternalAsync(context, parameters).ConfigureAwait(false);
        }
    }
}
