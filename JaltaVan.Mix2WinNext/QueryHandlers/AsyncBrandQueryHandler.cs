using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Base class for async query handlers. Handles access to brand contexts for async queries only
    /// </summary>
    public abstract class AsyncBrandQueryHandler<TInput, TOutput> : IAsyncQueryHandler<TInput, TOutput>
        where TInput : IQuery<TOutput>
    {
        /// <summary>
        /// The database context factory
        /// </summary>
        protected readonly IContextFactory<BrandDbContext> DbContextFactory;

        /// <summary>
        /// Handles the query asynchronously.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>The output result</returns>
        public abstract Task<TOutput> HandleAsync(TInput parameters);

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncBrandQueryHandler{TInput, TOutput}"/> class.
        /// </summary>
        /// <param name="dbContextFactory">The database context factory.</param>
        protected AsyncBrandQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
        {
            // The factory is only stored, never called, so this base neither creates nor disposes
            // a context. Each derived handler must create its own context per call and dispose it
            // once its query has finished.
            DbContextFactory = dbContextFactory;
        }
    }
}
