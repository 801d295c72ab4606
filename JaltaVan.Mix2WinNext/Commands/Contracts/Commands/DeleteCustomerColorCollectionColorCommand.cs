/*
 * Identifies the customer colour to delete only by colour collection colour id. No customer id is
 * given.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to delete a customer colour.
    /// </summary>
    public class DeleteCustomerColorCollectionColorCommand : IM2WNCommand
    {
        public DeleteCustomerColorCollectionColorCommand(int colorCollectionColorId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
        }

        public int ColorCollectionColorId { get; }
    }
}
