namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    using System.Threading.Tasks;
    using System;

    /// <summary>
    /// Command Invoker.
    /// </summary>
    public interface ICommandHandlerInvoker
    {
        /// <summary>
        /// Invokes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        Task InvokeAsync(IM2WNCommand command);

        /// <summary>
        /// Invokes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="transactionId">The transaction identifier.</param>
        Task InvokeAsync(IM2WNCommand command, Guid transactionId);

        /// <summary>
        /// Invokes the specified command.
        /// </summary>
        /// <typeparam name="TResult">Result value.</typeparam>
        /// <param name="command">The command.</param>
        Task<TResult> InvokeAsync<TResult>(ICommandWithResult<TResult> command);

        /// <summary>
        /// Invokes the specified command.
        /// </summary>
        /// <typeparam name="TResult">Result value.</typeparam>
        /// <param name="command">The command.</param>
        /// <param name="transactionId">The transaction identifier.</param>
        Task<TResult> InvokeAsync<TResult>(ICommandWithResult<TResult> command, Guid transactionId);
    }
}
