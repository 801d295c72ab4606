namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Asynchronous command handler.
    /// </summary>
    /// <typeparam name="TCommand">Command type.</typeparam>
    public interface IAsyncCommandHandlerWithResult<in TCommand, TResult>
        where TCommand : ICommandWithResult<TResult>
    {
        /// <summary>
        /// Handles the asynchronous.
        /// </summary>
        /// <param name="command">The command.</param>
        Task<TResult> HandleAsyncWithResult(TCommand command);

        /// <summary>
        /// Handles the transaction asynchronous.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="transactionId">The transaction identifier.</param>
        Task<TResult> HandleTransactionAsyncWithResult(TCommand command, Guid transactionId);
    }
}
