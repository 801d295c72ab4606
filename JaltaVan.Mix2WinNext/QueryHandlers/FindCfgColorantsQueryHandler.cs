/*
 * Returns the configured colorants of every tinting system whose id is in the query's
 * TintingSystemId collection, read without change tracking.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using DataAccessLayer.MainDb;
    using Queries.Contracts;
    using Entities.Main;
    using Factories.Contracts;

    /// <summary>
    /// The find configured colorants query handler.
    /// </summary>
    public class FindCfgColorantsQueryHandler : QueryHandler<MainDbContext, FindCfgColorantsQuery, IList<CfgColorant>>
    {
        public FindCfgColorantsQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <inheritdoc cref="QueryHandler{TContext,TQuery,TResult}.HandleInternal"/>
        protected override IList<CfgColorant> HandleInternal(MainDbContext context, FindCfgColorantsQuery query)
        {
            // Contains on the id collection keeps only the listed tinting systems. Distinct keeps
            // one copy of a colorant that several selected systems share, and an empty id
            // collection gives an empty list.
            return context.CfgTintingSystems.AsNoTracking()
                .Where(tsc => query.TintingSystemId.Contains(tsc.TintingSystemId))
                .SelectMany(ts => ts.CfgColorants)
                .Distinct()
                .ToList();
        }
    }
}
