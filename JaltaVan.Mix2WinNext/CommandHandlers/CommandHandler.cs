/*
 * Base for synchronous command handlers: Handle rejects a null command, creates a context from the
 * factory, lets the subclass's HandleInternal work on it and disposes it afterwards. Each call
 * gets its own context, and subclasses must call SaveChanges themselves.
 */
using System;
using System.Data.Entity;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public abstract class CommandHandler<TContext, TCommand> : ICommandHandler<TCommand>
        where TContext : IDisposable
        where TCommand : IM2WNCommand
    {
        private readonly IContextFactory<TContext> _dbContextFactory;

        protected CommandHandler(IContextFactory<TContext> dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        protected abstract void HandleInternal(TCommand command, TContext context);

        public void Handle(TCommand command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            using (var context = _dbContextFactory.Create())
            {
                HandleInternal(command, context);
            }
        }
    }
}
