/*
 * Reads, without change tracking, the basepaint margin row for one product, basepaint and can size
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

    public class FindBasepaintMarginsQueryHandler :
        QueryHandler<MainDbContext, FindBasepaintMarginsQuery, BasepaintsMargin>
    {
        public FindBasepaintMarginsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override BasepaintsMargin HandleInternal(
            MainDbContext context, FindBasepaintMarginsQuery query)
        {
            ThrowArgumentNullIfNull(query, nameof(query));

            // All three ids must match. If none do, the result is null, which callers must handle.
            // With several matches and no ordering, whichever row the database returns first is
            // taken.
            return context.BasepaintsMargin.AsNoTracking().FirstOrDefault(
                bpm => bpm.ProductId == query.ProductId
                && bpm.BasepaintId == query.BasepaintId
                && bpm.CansizeId == query.CansizeId);
        }
    }
}
