/*
 * Bundles a customer, a product, a base paint and a found colour, the four values a customer
 * colour is looked up by; all four are fixed at construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to get the customer colour of a customer, product, base paint and colour.
    /// </summary>
    public class GetCustomerColorCollectionColorQuery : IQuery<CustomerColorCollectionColor>
    {
        public GetCustomerColorCollectionColorQuery(Customer customer, Product product, string productBasepaint, FoundColor color)
        {
            this.Customer = customer;
            this.Product = product;
            this.ProductBasepaint = productBasepaint;
            this.Color = color;
        }

        public Customer Customer { get; }

        public Product Product { get; }

        /// <summary>
        /// The base paint is given by its name, not as an entity like the other three values.
        /// </summary>
        public string ProductBasepaint { get; }

        public FoundColor Color { get; }
    }
}
