/*
 * Carries the LeftOver entity to delete as a whole object rather than by id, so the handler
 * receives the caller's instance.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to delete a left-over.
    /// </summary>
    public class DeleteLeftOverCommand : IM2WNCommand
    {
        public DeleteLeftOverCommand(LeftOver leftOver)
        {
            this.LeftOver = leftOver;
        }

        public LeftOver LeftOver { get; }
    }
}
