/*
 * Bundles the brand, the product and the base paint string whose can sizes are wanted into an
 * immutable query object; its IQuery generic argument declares a list of ProductBasepaintCansize
 * as the result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find the can sizes of a product base paint.
    /// </summary>
    public class FindCansizesQuery : IQuery<IList<ProductBasepaintCansize>>
    {
        public FindCansizesQuery(ExtendedBrand brand, Product product, string basePaint)
        {
            this.Brand = brand;
            this.Product = product;
            this.BasePaint = basePaint;
        }

        public ExtendedBrand Brand { get; }

        public Product Product { get; }

        public string BasePaint { get; }
    }
}
