/*
 * Returns every brand record from the brand database named by the query, read without change
 * tracking, or an empty list when that database does not exist.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindMix2WinBrandsQueryHandler : BrandQueryHandler<FindMix2WinBrandsQuery, IList<Mix2WinBrand>>
    {
        public FindMix2WinBrandsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory) : base(brandDbFactory)
        {
        }

        public override IList<Mix2WinBrand> Handle(FindMix2WinBrandsQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            using (var dbContext = DbContextFactory.Create(query.DatabaseName))
            {
                // The existence check comes first, so a database name with no database behind it
                // yields an empty list instead of a query against it.
                return !dbContext.Database.Exists()
                    ? new List<Mix2WinBrand>()
                    : dbContext.Mix2WinBrands.AsNoTracking().ToList();
            }
        }
    }
}
