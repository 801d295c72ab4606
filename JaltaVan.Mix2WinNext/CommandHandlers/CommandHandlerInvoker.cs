/*
 * Dispatches a command to its async handler by reflection: the command's runtime type picks the
 * closed generic handler interface, the IoC container supplies an instance, and the named method
 * is invoked with the command and, for transactional calls, the transaction id. The four public
 * overloads choose between IAsyncCommandHandler and IAsyncCommandHandlerWithResult and between the
 * plain and transaction-bound methods.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    internal class CommandHandlerInvoker : ICommandHandlerInvoker
    {
        /// <summary>
        /// DeclaredOnly means the method must be declared on the handler interface itself, not
        /// inherited from a base interface.
        /// </summary>
        private readonly BindingFlags _bindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        public Task InvokeAsync(IM2WNCommand command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            return InvokeAsyncInternal(command, "HandleAsync", new object[] { command });
        }

        public Task InvokeAsync(IM2WNCommand command, Guid transactionId)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            return InvokeAsyncInternal(command, "HandleTransactionAsync", new object[] { command, transactionId });
        }

        public Task<TResult> InvokeAsync<TResult>(ICommandWithResult<TResult> command)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            return InvokeAsyncInternal<TResult>(command, "HandleAsyncWithResult", new object[] { command });
        }

        public Task<TResult> InvokeAsync<TResult>(ICommandWithResult<TResult> command, Guid transactionId)
        {
            GeneralExtensions.ThrowArgumentNullIfNull(command, nameof(command));

            return InvokeAsyncInternal<TResult>(command, "HandleTransactionAsyncWithResult", new object[] { command, transactionId });
        }

        private Task InvokeAsyncInternal(IM2WNCommand command, string methodeName, object[] parameters)
        {
            // Using GetType rather than the static type closes the interface over the concrete
            // command class, e.g. IAsyncCommandHandler<AddShotsizeCommand>, which is the type the
            // container must resolve.
            var handlerType = typeof(IAsyncCommandHandler<>).MakeGenericType(command.GetType());
            var methodInfo = handlerType.GetMethod(methodeName, _bindingFlags);
            var instance = Mix2WinNext.Common.IoC.Get(handlerType);
            // The as-cast turns a return value that is not a Task into null instead of throwing.
            return methodInfo.Invoke(instance, parameters) as Task;
        }

        private Task<TResult> InvokeAsyncInternal<TResult>(ICommandWithResult<TResult> command, string methodeName, object[] parameters)
        {
            var handlerType = typeof(IAsyncCommandHandlerWithResult<,>).MakeGenericType(command.GetType(), typeof(TResult));

            var methodInfo = handlerType.GetMethod(methodeName, _bindingFlags);
            var instance = Mix2WinNext.Common.IoC.Get(handlerType);
            return methodInfo.Invoke(instance, parameters) as Task<TResult>;
        }
    }
}
