/*
 * Carries the Recoverable entity to delete as a whole object, not by id, and passes the caller's
 * instance on unchanged.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to delete a recoverable.
    /// </summary>
    public class DeleteRecoverableCommand : IM2WNCommand
    {
        public DeleteRecoverableCommand(Recoverable recoverable)
        {
            this.Recoverable = recoverable;
        }

        public Recoverable Recoverable { get; }
    }
}
