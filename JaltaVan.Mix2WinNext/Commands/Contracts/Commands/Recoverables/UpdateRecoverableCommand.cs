/*
 * Pairs an existing Recoverable with a new number of cans. The count is kept apart from the
 * entity, and no range check stops zero or negative values.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to update a recoverable.
    /// </summary>
    public class UpdateRecoverableCommand : IM2WNCommand
    {
        public UpdateRecoverableCommand(Recoverable recoverable, int numberOfCans)
        {
            this.Recoverable = recoverable;
            this.NumberOfCans = numberOfCans;
        }

        public Recoverable Recoverable { get; }

        public int NumberOfCans { get; }
    }
}
