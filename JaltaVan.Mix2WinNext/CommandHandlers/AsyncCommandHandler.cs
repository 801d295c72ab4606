/*
 * Base for asynchronous command handlers: it checks the command for null, obtains a context from
 * the injected factory and passes both to the subclass's HandleInternalAsync. HandleAsync opens a
 * fresh context and disposes it once the work finishes, while HandleTransactionAsync asks the
 * factory for a context bound to a transaction id.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public abstract class AsyncCommandHandler<TContext, TCommand> : IAsyncCommandHandler<TCommand>
        where TContext : IDisposable
        where TCommand : IM2WNCommand
    {
        private readonly IContextFactory<TContext> _contextFactory;

        public AsyncCommandHandler(IContextFactory<TContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        protected abstract Task HandleInternalAsync(TContext context, TCommand command);

        public async Task HandleAsync(TCommand command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            using (var dbContext = _contextFactory.Create())
            {
                // Awaiting inside the using block keeps the context alive until the subclass's
                // task completes.
                await HandleInternalAsync(dbContext, command).ConfigureAwait(false);
            }
        }

        public async Task HandleTransactionAsync(TCommand command, Guid transactionId)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            // There is no using block here, so this method does not dispose the transaction-bound
            // context.
            var dbContext = _contextFactory.Create(transactionId: transactionId);

            await HandleInternalAsync(dbContext, command).ConfigureAwait(false);
        }
    }
}
