namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to find the customer colour of a colour collection colour.
    /// </summary>
    public class FindCustomerColorCollectionColorQuery : IQuery<CustomerColorCollectionColor>
    {
        /// <summary>
        /// Takes only the colour collection colour id and no brand, so it does not derive from
        /// BrandQuery.
        /// </summary>
        public FindCustomerColorCollectionColorQuery(int colorCollectionColorId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
        }

        public int ColorCollectionColorId { get; }
    }
}
