/*
 * Loads one product by id, with its remarks and their names, from the brand database named by the
 * query's main brand, and returns those remarks. A product that is not found gives an empty list,
 * not null.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Gets the remarks of a product.
    /// </summary>
    public class FindProductsRemarksQueryHandler : BrandQueryHandler<FindProductsRemarksQuery, IList<Remark>>
    {
        public FindProductsRemarksQueryHandler(IContextFactory<BrandDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        public override IList<Remark> Handle(FindProductsRemarksQuery query)
        {
            // A new context is made for each call and disposed at the end of the using block, so
            // everything returned must be loaded by Include before then.
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // SingleOrDefault throws if more than one product has the id.
                var product = context.Products
                    .AsNoTracking()
                    .Include(p => p.Remarks.Select(r => r.RemarkNames))
                    .SingleOrDefault(p => p.ProductId == query.Product.ProductId);

                return product?.Remarks.ToList() ?? new List<Remark>();
            }
        }
    }
}
