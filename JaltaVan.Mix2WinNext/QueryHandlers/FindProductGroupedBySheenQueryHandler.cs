/*
 * Groups a brand's products by sheen name. Handle first builds one product query from the query's
 * optional filters and loads the products. It then walks every specification with the sheen type
 * id. Each specification's first name selects or creates a group, so specifications that share a
 * name end up in one group. Products that carry that specification are added to the group once
 * each.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Database.Brand.Filters.Products;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Products;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductGroupedBySheenQueryHandler : BrandQueryHandler<GetProductGroupedBySheenQuery, IList<ProductSheenGroup>>
    {
        /// <summary>
        /// The specification type id that marks a specification as a sheen; only specifications
        /// with this id become groups.
        /// </summary>
        private const int PaintSheenTypeId = 3;

        public FindProductGroupedBySheenQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        public override IList<ProductSheenGroup> Handle(GetProductGroupedBySheenQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            // The context is opened on the main brand's database name, while products are filtered
            // by the brand's own BrandId.
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // This query stays deferred and only runs when the foreach below enumerates it,
                // which must happen before the context is disposed.
                IQueryable<ProductSpecification> queryProductSpecification = context.ProductSpecifications.Include(e => e.ProductSpecificationNames).Where(e => e.ProductSpecificationTypeId == PaintSheenTypeId);
                IQueryable<Product> queryProducts = context.Products.AsNoTracking()
                    .Include(p => p.TintingSystem.Shotsize.Unit)
                    .Include(p => p.TintingSystem.Unit)
                    .Include(p => p.ProductBasepaints)
                    .Include(p => p.InShopCalctype)
                    .Include(p => p.ProductSpecifications)
                    .Include(p => p.Remarks.Select(e => e.RemarkNames))
                    .Where(p => p.BrandId == query.Brand.Brand.BrandId);

                if (!query.TintingSystems.IsNullOrEmpty())
                {
                    queryProducts = ProductFilter.FilterByTintingSystems(queryProducts, query.TintingSystems.Select(ts => ts.TintingSystemId));
                }

                // A collection id of zero or below counts as no collection, and the color filter
                // is applied only inside this branch, so a color without a collection is ignored.
                if (query.ColorCollection != null && query.ColorCollection.ColorCollectionId > 0)
                {
                    queryProducts = ProductFilter.FilterByColorCollection(queryProducts, query.ColorCollection);

                    if (query.Color != null)
                    {
                        queryProducts = ProductFilter.FilterByRecipeAvailabiltyAndInShopCalculation(queryProducts, query.Brand.Brand, query.ColorCollection, query.Color.ColorId);
                    }
                }

                if (!string.IsNullOrEmpty(query.ProductSearchName))
                {
                    queryProducts = ProductFilter.FilterByName(queryProducts, query.ProductSearchName);
                }

                // Products are loaded once here, and the specification loop then matches against
                // this in-memory list.
                var products = queryProducts.ToList();
                var result = new List<ProductSheenGroup>();
                foreach (var spec in queryProductSpecification)
                {
                    // First() throws if a specification has no names; its result is also the key
                    // that merges specifications into groups.
                    var specName = spec.ProductSpecificationNames.First().Name;
                    var group = result.FirstOrDefault(e => e.Sheen == specName);
                    // A group is created even if no product matches, so the result can hold groups
                    // with empty product lists, in specification order.
                    if (group == null)
                    {
                        group = new ProductSheenGroup();
                        group.Sheen = specName;
                        group.Products = new List<Product>();
                        result.Add(group);
                    }

                    foreach (var product in products.Where(e => e.ProductSpecifications.Any(x => x.ProductSpecificationId == spec.ProductSpecificationId)))
                    {
                        // Duplicates are checked by ProductId because two specifications with the
                        // same name feed one group, so a product with both would otherwise be
                        // added twice.
                        if (group.Products.All(e => e.ProductId != product.ProductId))
                        {
                            group.Products.Add(product);
                        }
                    }
                }

                return result;
            }
        }
    }
}
