/*
 * Holds the four ids that make up one customer colour link: customer, colour collection colour,
 * product and product base paint. These are the same fields
 * UpdateCustomerColorCollectionColorCommandHandler copies when it moves a link.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to link a colour collection colour to a customer.
    /// </summary>
    public class AddCustomerColorCollectionColorCommand : IM2WNCommand
    {
        public AddCustomerColorCollectionColorCommand(int customerId, int colorCollectionColorId, int productId, int productBasePaintId)
        {
            this.CustomerId = customerId;
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ProductId = productId;
            this.ProductBasePaintId = productBasePaintId;
        }

        public int CustomerId { get; }

        public int ColorCollectionColorId { get; }

        public int ProductId { get; }

        /// <summary>
        /// This property is spelled ProductBasePaintId here, while the entity property is
        /// ProductBasepaintId.
        /// </summary>
        public int ProductBasePaintId { get; }
    }
}
