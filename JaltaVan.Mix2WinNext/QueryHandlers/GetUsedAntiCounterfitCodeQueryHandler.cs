/*
 * Returns used anti-counterfeit code rows from the main database, read without change tracking.
 * The list is narrowed to an exact match when the query carries a search text.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetUsedAntiCounterfitCodeQueryHandler : QueryHandler<MainDbContext, GetUsedAntiCounterfitCodeQuery, IList<UsedAntiCounterfitCode>>
    {
        public GetUsedAntiCounterfitCodeQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override IList<UsedAntiCounterfitCode> HandleInternal(MainDbContext context, GetUsedAntiCounterfitCodeQuery query)
        {
            IQueryable<UsedAntiCounterfitCode> queryable = context.UsedAntiCounterfitCodes.AsNoTracking().AsQueryable();

            // A null, empty or whitespace-only Search applies no filter and returns every row.
            if (!string.IsNullOrWhiteSpace(query.Search))
            {
                // Search is compared as given, without trimming, so surrounding spaces take part
                // in the match.
                queryable = queryable.Where(uacc => uacc.AntiCounterfitCode.Equals(query.Search));
            }

            return queryable.ToList();

        }
    }
}
