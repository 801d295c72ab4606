namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the price of a base paint can size.
    /// </summary>
    public class FindbasepaintPriceQuery : IQuery<BasepaintsPrice>
    {
        /// <summary>
        /// Carries three required ids, product, base paint and can size, and no brand, unlike the
        /// brand queries.
        /// </summary>
        public FindbasepaintPriceQuery(int productId, int basepaintId, int cansizeId)
        {
            this.ProductId = productId;
            this.BasepaintId = basepaintId;
            this.CansizeId = cansizeId;
        }

        public int ProductId { get; }

        public int BasepaintId { get; }

        public int CansizeId { get; }
    }
}
