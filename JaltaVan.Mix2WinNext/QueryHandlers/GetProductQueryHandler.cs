/*
 * Loads one product from the brand database by id and wraps the outcome in a Maybe. It can
 * optionally skip products flagged as excluded from calculations.
 */
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using CSharpFunctionalExtensions;
using System.Data.Entity;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetProductQueryHandler : AsyncContextQueryHandler<BrandDbContext, GetProductQuery, Maybe<Product>>
    {
        public GetProductQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected async override Task<Maybe<Product>> HandleInternalAsync(BrandDbContext context, GetProductQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            var productsQuery = context.Products.AsNoTracking().Where(p => p.ProductId == query.ProductId);

            // ExcludeForCalculations on the query acts as a switch. Null or false leaves only the
            // id filter, while true adds a filter that drops products whose flag is true.
            if (query.ExcludeForCalculations.HasValue)
            {
                if (query.ExcludeForCalculations.Value)
                {
                    productsQuery = productsQuery.Where(p => p.ExcludeForCalculations != true);
                }
            }

            // Maybe.From turns a null result into None, so a missing or excluded product yields
            // None rather than null.
            return Maybe<Product>.From(await productsQuery.FirstOrDefaultAsync().ConfigureAwait(false));
        }
    }

}
