using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Abstract base class for async query handlers
    /// </summary>
    public abstract class AsyncQueryHandler<TInput, TOutput> : IAsyncQueryHandler<TInput, TOutput>
        where TInput : IQuery<TOutput>
    {
        /// <summary>
        /// Abstract method for actually handling the query. Should be used to call HandleAsync instead of multiple overrides.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>
        /// The output model.
        /// </returns>
        protected abstract Task<TOutput> HandleInternalAsync(TInput parameters);

        /// <summary>
        /// Handles the input query and async
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>
        /// The output model.
        /// </returns>
        public Task<TOutput> HandleAsync(TInput parameters)
        {
            // HandleAsync is not async, so a null argument throws here on the caller's thread
            // rather than in the returned task. Overrides of HandleInternalAsync can therefore
            // assume non-null parameters.
            parameters.ThrowArgumentNullIfNull(nameof(parameters));
            return HandleInternalAsync(parameters);
        }
    }
}
