/*
 * Loads all brand colorants asynchronously as an untracked list from the BrandDbContext it is
 * given. The query object carries no filter and is only null-checked.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindBrandColorantsAsyncQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindBrandColorantsAsyncQuery, List<BrandColorant>>
    {
        public FindBrandColorantsAsyncQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        protected override async Task<List<BrandColorant>> HandleInternalAsync(BrandDbContext context, FindBrandColorantsAsyncQuery query)
        {
            query.ThrowArgumentNullIfNull("query");
            // AsNoTracking keeps the returned entities out of the change tracker, and
            // ConfigureAwait(false) lets the continuation resume without the captured
            // synchronization context.
            return await context.BrandColorants.AsNoTracking().ToListAsync().ConfigureAwait(false);
        }
    }
}
