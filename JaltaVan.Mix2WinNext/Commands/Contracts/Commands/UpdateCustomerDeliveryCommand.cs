namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to change the customer of a delivery.
    /// </summary>
    public class UpdateCustomerDeliveryCommand : IM2WNCommand
    {
        /// <summary>
        /// Both references are stored as passed, without null checks or copies, so later changes to
        /// either object show through the command.
        /// </summary>
        public UpdateCustomerDeliveryCommand(Delivery delivery, Customer customer)
        {
            this.Delivery = delivery;
            this.Customer = customer;
        }

        public Delivery Delivery { get; }

        public Customer Customer { get; }
    }
}
