namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    using System;

    /// <summary>
    /// Command Handler.
    /// </summary>
    /// <typeparam name="TCommand">The command.</typeparam>
    [Obsolete("Please use the IAsyncCommandHandler instead.")]
    public interface ICommandHandler<in TCommand>
        where TCommand: IM2WNCommand
    {
        /// <summary>
        /// Handles the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        void Handle(TCommand command);
    }
}
