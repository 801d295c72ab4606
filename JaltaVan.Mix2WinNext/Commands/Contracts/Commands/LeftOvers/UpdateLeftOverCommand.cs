/*
 * Pairs an existing LeftOver with the new amount left over. The amount is a separate double and is
 * not written into the entity here.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to update a left-over.
    /// </summary>
    public class UpdateLeftOverCommand : IM2WNCommand
    {
        public UpdateLeftOverCommand(LeftOver leftOver, double amountLeftOver)
        {
            this.LeftOver = leftOver;
            this.AmountLeftOver = amountLeftOver;
        }

        public LeftOver LeftOver { get; }

        public double AmountLeftOver { get; }
    }
}
