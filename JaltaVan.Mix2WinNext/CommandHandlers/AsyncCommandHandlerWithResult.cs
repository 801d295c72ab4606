/*
 * Base for asynchronous handlers that return a TResult, built like AsyncCommandHandler: each
 * public method checks the command for null, gets a context from the factory and returns what
 * HandleInternalAsyncWithResult produces. The plain variant disposes its own context after the
 * result arrives, while the transaction variant gets a context tied to the given id.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public abstract class AsyncCommandHandlerWithResult<TContext, TCommand, TResult> : IAsyncCommandHandlerWithResult<TCommand, TResult>
        where TContext : IDisposable
        where TCommand : ICommandWithResult<TResult>
    {
        private readonly IContextFactory<TContext> _contextFactory;

        protected AsyncCommandHandlerWithResult(IContextFactory<TContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        protected abstract Task<TResult> HandleInternalAsyncWithResult(TContext context, TCommand command);

        public async Task<TResult> HandleAsyncWithResult(TCommand command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            using (var dbContext = _contextFactory.Create())
            {
                // Returning the awaited result rather than the bare task keeps the context from
                // being disposed before the subclass's work finishes.
                return await HandleInternalAsyncWithResult(dbContext, command).ConfigureAwait(false);
            }
        }

        public async Task<TResult> HandleTransactionAsyncWithResult(TCommand command, Guid transactionId)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            // This transaction-bound context is not disposed in this method.
            var dbContext = _contextFactory.Create(transactionId: transactionId);

            return await HandleInternalAsyncWithResult(dbContext, command).ConfigureAwait(false);
        }
    }
}
