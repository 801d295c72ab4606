namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to find (or create) the order of an order reference.
    /// </summary>
    public class FindOrderQuery : IQuery<Order>
    {
        /// <summary>
        /// The reference is stored as given; null or empty values are not rejected here.
        /// </summary>
        public FindOrderQuery(string orderReference)
        {
            this.OrderReference = orderReference;
        }

        public string OrderReference { get; }
    }
}
