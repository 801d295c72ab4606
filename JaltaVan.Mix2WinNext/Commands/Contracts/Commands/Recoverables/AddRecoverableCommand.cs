namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to add a recoverable of a delivery.
    /// </summary>
    public class AddRecoverableCommand : IM2WNCommand
    {
        /// <summary>
        /// The can count is a plain int. Zero or negative counts are not rejected here.
        /// </summary>
        public AddRecoverableCommand(Delivery delivery, int numberOfCans)
        {
            this.Delivery = delivery;
            this.NumberOfCans = numberOfCans;
        }

        public Delivery Delivery { get; }

        public int NumberOfCans { get; }
    }
}
