namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to clean the personal data of a customer.
    /// </summary>
    public class CleanCustomerCommand : IM2WNCommand
    {
        /// <summary>
        /// Takes the whole Customer entity, not its id, and keeps it by reference.
        /// </summary>
        public CleanCustomerCommand(Customer customer)
        {
            this.Customer = customer;
        }

        public Customer Customer { get; }
    }
}
