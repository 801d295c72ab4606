namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Asynchronous command handler.
    /// </summary>
    /// <typeparam name="TCommand">Command type.</typeparam>
    public interface IAsyncCommandHandler<in TCommand>
        where TCommand : IM2WNCommand
    {
        /// <summary>
        /// Handles the asynchronous.
        /// </summary>
        /// <param name="command">The command.</param>
        Task HandleAsync(TCommand command);

        /// <summary>
        /// Handles the transaction asynchronous.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="transactionId">The transaction identifier.</param>
        Task HandleTransactionAsync(TCommand command, Guid transactionId);
    }
}
