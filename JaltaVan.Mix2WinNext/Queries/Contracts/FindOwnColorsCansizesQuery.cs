namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Query to find the can sizes of the own colours of a product base paint.
    /// </summary>
    public class FindOwnColorsCansizesQuery : IQuery<IList<ProductBasepaintCansize>>
    {
        /// <summary>
        /// Has no brand input, unlike FindCansizesQuery. customerId may be null.
        /// </summary>
        public FindOwnColorsCansizesQuery(Product product, string basePaint, int? customerId)
        {
            this.Product = product;
            this.BasePaint = basePaint;
            this.CustomerId = customerId;
        }

        public Product Product { get; }

        public string BasePaint { get; }

        public int? CustomerId { get; }
    }
}
