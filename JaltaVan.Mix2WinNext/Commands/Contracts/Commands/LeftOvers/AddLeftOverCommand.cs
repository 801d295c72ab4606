namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to add a left-over of a delivery.
    /// </summary>
    public class AddLeftOverCommand : IM2WNCommand
    {
        /// <summary>
        /// The amount is a double with no range check, so zero or negative values pass through.
        /// </summary>
        public AddLeftOverCommand(Delivery delivery, double amountLeft)
        {
            this.Delivery = delivery;
            this.AmountLeft = amountLeft;
        }

        public Delivery Delivery { get; }

        public double AmountLeft { get; }
    }
}
