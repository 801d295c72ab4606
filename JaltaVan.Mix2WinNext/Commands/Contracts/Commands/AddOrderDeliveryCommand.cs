/*
 * Wraps a ready-built OrderDeliveryCustomer entity that ties an order, a delivery and a customer
 * together.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Command to add an order delivery.
    /// </summary>
    public class AddOrderDeliveryCommand : IM2WNCommand
    {
        public AddOrderDeliveryCommand(OrderDeliveryCustomer orderDelivery)
        {
            this.OrderDelivery = orderDelivery;
        }

        public OrderDeliveryCustomer OrderDelivery { get; }
    }
}
