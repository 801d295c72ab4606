/*
 * Returns the remarks attached to one color collection color, in display order, from the database
 * of the query's main brand. The context is created and disposed inside Handle, so everything the
 * caller needs is loaded before it closes.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetColorCollectionColorRemarksQueryHandler : BrandQueryHandler<GetColorCollectionColorRemarksQuery, IList<Remark>>
    {
        public GetColorCollectionColorRemarksQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
            :base(dbContextFactory)
        {
        }

        public override IList<Remark> Handle(GetColorCollectionColorRemarksQuery query)
        {
            // A null query throws before any context is opened.
            GeneralExtensions.ThrowArgumentNullIfNull(query, nameof(query));

            // The first ToList runs the query in the database. The Select to Remark then runs in
            // memory and keeps the DisplayOrder sort, and Include has already filled each Remark's
            // RemarkNames.
            using (BrandDbContext context = DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
                return context.ColorCollectionColorRemarks
                              .AsNoTracking()
                              .Include(ccr => ccr.Remark.RemarkNames)
                              .Where(cccr => cccr.ColorCollectionColorId == query.ColorCollectionColorId)
                              .OrderBy(cccr => cccr.DisplayOrder)
                              .ToList()
                              .Select((cccr) => cccr.Remark)
                              .ToList();
        }
    }
}
