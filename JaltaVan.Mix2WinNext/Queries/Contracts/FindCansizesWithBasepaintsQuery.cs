namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Basepaints;

    /// <summary>
    /// Query to find the can sizes of a product with their base paints.
    /// </summary>
    public class FindCansizesWithBasepaintsQuery : IQuery<IList<CansizeWithBasePaints>>
    {
        /// <summary>
        /// Takes no base paint, unlike FindCansizesQuery. Each result pairs a can size with base
        /// paints of the product.
        /// </summary>
        public FindCansizesWithBasepaintsQuery(ExtendedBrand brand, Product product)
        {
            this.Brand = brand;
            this.Product = product;
        }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }
    }
}
