namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to delete a customer.
    /// </summary>
    public class DeleteCustomerCommand : IM2WNCommand
    {
        /// <summary>
        /// Deletes by id alone. An id of zero is not rejected here.
        /// </summary>
        public DeleteCustomerCommand(int customerId)
        {
            this.CustomerId = customerId;
        }

        public int CustomerId { get; }
    }
}
