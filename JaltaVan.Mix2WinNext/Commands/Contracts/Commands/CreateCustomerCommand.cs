/*
 * Carries a complete user-database Customer entity to be stored as a new customer; the object is
 * passed on by reference.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to create a customer.
    /// </summary>
    public class CreateCustomerCommand : IM2WNCommand
    {
        public CreateCustomerCommand(Customer customer)
        {
            this.Customer = customer;
        }

        public Customer Customer { get; }
    }
}
