/*
 * Finds one product's base paint by its name in the brand database of the query's main brand. The
 * result is null when none matches.
 */
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetProductBasepaintQueryHandler : BrandQueryHandler<GetProductBasepaintQuery, ProductBasepaint>
    {
        public GetProductBasepaintQueryHandler(IContextFactory<BrandDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        public override ProductBasepaint Handle(GetProductBasepaintQuery query)
        {
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // The name comparison runs in SQL, so its case rules follow the database
                // collation. If names repeat, whichever matching row the database returns first is
                // used.
                return context.ProductBasepaints.AsNoTracking()
                    .FirstOrDefault(e => e.ProductId == query.Product.ProductId && e.Name == query.BasePaintName);
            }
        }
    }
}
