/*
 * Reads, without change tracking, the basepaint price row for one product, basepaint and can size
 * combination from the main database.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    using static Common.GeneralExtensions;

    public class FindBasepaintPriceQueryHandler : 
        QueryHandler<MainDbContext, FindbasepaintPriceQuery, BasepaintsPrice>
    {
        public FindBasepaintPriceQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override BasepaintsPrice HandleInternal(
            MainDbContext context, FindbasepaintPriceQuery query)
        {
            ThrowArgumentNullIfNull(query, nameof(query));

            // All three ids must match. If none do, the result is null, which callers must handle.
            // With several matches and no ordering, whichever row the database returns first is
            // taken.
            return context.BasepaintsPrice.AsNoTracking().FirstOrDefault(
                bpp => bpp.ProductId == query.ProductId 
                && bpp.BasepaintId == query.BasepaintId
                && bpp.CansizeId == query.CansizeId);
        }
    }
}
