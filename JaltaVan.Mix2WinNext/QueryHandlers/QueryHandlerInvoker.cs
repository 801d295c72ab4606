using System;
using System.Reflection;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// The query handler invoker.
    /// </summary>
    internal class QueryHandlerInvoker : IQueryHandlerInvoker
    {
        private readonly BindingFlags _bindingFlags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public;
        
        /// <summary>
        /// Invokes an <see cref="IAsyncQueryHandler{TOutput}"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of result of the query.</typeparam>
        /// <returns>A <see cref="Task{T}"/> of <see cref="TResult"/> type.</returns>
        public Task<TResult> InvokeAsync<TResult>()
        {
            // No query object is passed, so the handler is chosen by the result type alone.
            var handlerInterface = Common.IoC.Get<IAsyncQueryHandler<TResult>>();
            return handlerInterface.HandleAsync();
        }

        /// <summary>
        /// Invokes an <see cref="IAsyncQueryHandler{TInput,TOutput}"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of result of the query.</typeparam>
        /// <param name="query">The query to invoke.</param>
        /// <returns>A <see cref="Task{T}"/> of <see cref="TResult"/> type.</returns>
        public Task<TResult> InvokeAsync<TResult>(IQuery<TResult> query)
        {
            query.ThrowArgumentNullIfNull("query");

            // The runtime query type is used, so the handler must be registered for the concrete
            // query class. For example, FooQuery : IQuery<int> resolves
            // IAsyncQueryHandler<FooQuery, int>.
            var handlerInterface = typeof(IAsyncQueryHandler<,>).MakeGenericType(query.GetType(), typeof(TResult));
            // HandleAsync must be public and declared on the interface itself; otherwise method is
            // null and the Invoke below throws.
            var method = handlerInterface.GetMethod("HandleAsync", _bindingFlags);
            var instance = Common.IoC.Get(handlerInterface);

            // Exceptions thrown synchronously inside HandleAsync arrive wrapped in
            // TargetInvocationException. "as" gives null rather than throwing if the result is not
            // Task<TResult>.
            return method.Invoke(instance, new object[] { query }) as Task<TResult>;
        }

        /// <summary>
        /// Invokes an <see cref="IAsyncQueryHandlerWithTransaction{TInput,TOutput}"/>.
        /// </summary>
        /// <typeparam name="TResult">The type of result of the query.</typeparam>
        /// <param name="query">The query to invoke.</param>
        /// <returns>A <see cref="Task{T}"/> of <see cref="TResult"/> type.</returns>
        public Task<TResult> InvokeAsync<TResult>(IQuery<TResult> query, Guid transactionId)
        {
            query.ThrowArgumentNullIfNull("query");

            var handlerInterface = typeof(IAsyncQueryHandlerWithTransaction<,>).MakeGenericType(query.GetType(), typeof(TResult));
            var method = handlerInterface.GetMethod("HandleAsync", _bindingFlags);
            var instance = Common.IoC.Get(handlerInterface);

            // The argument order must match HandleAsync(query, transactionId).
            return method.Invoke(instance, new object[] { query, transactionId }) as Task<TResult>;
        }
    }
}
