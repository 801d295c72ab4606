namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to change the customer of a colour collection colour.
    /// </summary>
    public class UpdateCustomerColorCollectionColorCommand : IM2WNCommand
    {
        /// <summary>
        /// The customer id is nullable, so a null id can be carried; the constructor passes it on
        /// unchecked.
        /// </summary>
        public UpdateCustomerColorCollectionColorCommand(int colorCollectionColorId, int? customerId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
            this.CustomerId = customerId;
        }

        public int ColorCollectionColorId { get; }

        public int? CustomerId { get; }
    }
}
