/*
 * Lists running brand output operations from the main database, narrowed by whichever of three
 * optional criteria the query sets. The set criteria combine with AND, and an unset criterion
 * filters nothing.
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
    public class FindRunningBrandOutputOperationsQueryHandler : QueryHandler<MainDbContext, FindRunningBrandOutputOperationsQuery, IList<RunningBrandOutputOperation>>
    {
        public FindRunningBrandOutputOperationsQueryHandler(IContextFactory<MainDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override IList<RunningBrandOutputOperation> HandleInternal(MainDbContext context, FindRunningBrandOutputOperationsQuery query)
        {
            // Adding Where clauses to one IQueryable keeps everything in a single SQL query, which
            // runs only at ToList.
            IQueryable<RunningBrandOutputOperation> operations = context.RunningBrandOutputOperations.AsNoTracking();
            // For example, ReadyToBeApplied true with ReplacingInProgress null returns the ready
            // operations whether or not replacing is in progress.
            if (query.ReadyToBeApplied.HasValue)
            {
                operations = operations.Where(rboo => rboo.ReadyToBeApplied == query.ReadyToBeApplied.Value);
            }

            if (query.ReplacingInProgress.HasValue)
            {
                operations = operations.Where(rboo => rboo.ReplacingInProgress == query.ReplacingInProgress.Value);
            }

            // Null means any brand name. An empty string is a real filter that matches only empty
            // names.
            if (query.Mix2WinBrandName != null)
            {
                operations = operations.Where(rboo => rboo.Mix2WinBrandName == query.Mix2WinBrandName);
            }

            return operations.ToList();
        }
    }
}
