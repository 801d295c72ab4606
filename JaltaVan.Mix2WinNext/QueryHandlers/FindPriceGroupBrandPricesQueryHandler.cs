namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// This handles the query to find the price group brand prices.
    /// </summary>
    public class FindPriceGroupBrandPricesQueryHandler : QueryHandler<MainDbContext, FindPriceGroupBrandPricesQuery, IList<PriceGroupsBrandPrice>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindPriceGroupBrandPricesQueryHandler"/> class.
        /// </summary>
        /// <param name="mainDbContextFactory">The main db context factory</param>
        public FindPriceGroupBrandPricesQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Handles the query.
        /// </summary>
        /// <param name="context">The database context</param>
        /// <param name="query">The query</param>
        /// <returns>The price group prices</returns>
        protected override IList<PriceGroupsBrandPrice> HandleInternal(MainDbContext context, FindPriceGroupBrandPricesQuery query)
        {
            // The base class supplies the context. Rows are read untracked and materialised here.
            // A brand with no rows gives an empty list, not null.
            return context.PriceGroupsBrandPrice.AsNoTracking()
                .Where(pgbp => pgbp.BrandId == query.BrandId).ToList();
        }
    }
}
