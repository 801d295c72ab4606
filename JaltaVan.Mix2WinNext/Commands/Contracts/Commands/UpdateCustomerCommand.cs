/*
 * Carries one customer to update for this command's handler.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to update a customer.
    /// </summary>
    public class UpdateCustomerCommand : IM2WNCommand
    {
        /// <summary>
        /// The customer object is kept by reference, not copied.
        /// </summary>
        public UpdateCustomerCommand(Customer customer)
        {
            this.Customer = customer;
        }

        public Customer Customer { get; }
    }
}
