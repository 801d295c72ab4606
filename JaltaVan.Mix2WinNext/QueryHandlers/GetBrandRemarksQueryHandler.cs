using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using static JaltaVan.Mix2WinNext.Common.GeneralExtensions;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Query handler to get all remarks.
    /// </summary>
    public class GetBrandRemarksQueryHandler : BrandQueryHandler<GetBrandRemarksQuery, IList<Remark>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetBrandRemarksQueryHandler" /> class.
        /// </summary>
        /// <param name="dbContextFactory">The database factory.</param>
        public GetBrandRemarksQueryHandler(IContextFactory<Database.Brand.BrandDbContext> dbContextFactory)
                : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Handles the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>A list of <see cref="Remark"/>.</returns>
        public override IList<Remark> Handle(GetBrandRemarksQuery query)
        {
            // A null query throws before any context is created.
            ThrowArgumentNullIfNull(query, nameof(query));

            // The context opens the main brand's database, while the lookup below uses the
            // sub-brand's BrandId. Both MainBrand and Brand must therefore be set on query.Brand.
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Get the brand server remarks
                var brand = context.Brands
                    .AsNoTracking()
                    .Include(b => b.Remarks.Select(r => r.RemarkNames))
                    .SingleOrDefault(b => b.BrandId == query.Brand.Brand.BrandId);

                // An unknown BrandId yields an empty list instead of null. Each returned remark
                // comes with its RemarkNames loaded.
                return brand?.Remarks.ToList() ?? Enumerable.Empty<Remark>().ToList();
            }
        }
    }
}
