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
    /// This handles the query to find the price group prices.
    /// </summary>
    public class FindPriceGroupPricesQueryHandler : QueryHandler<MainDbContext, IList<PriceGroupsPrice>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindPriceGroupPricesQueryHandler"/> class.
        /// </summary>
        /// <param name="mainDbContextFactory">The main db context factory</param>
        public FindPriceGroupPricesQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Handles the query.
        /// </summary>
        /// <param name="context">The database context</param>
        /// <returns>The price group prices</returns>
        protected override IList<PriceGroupsPrice> HandleInternal(MainDbContext context)
        {
            // Every row is returned with no filter. ToList runs the query while the context is
            // still usable. An empty table yields an empty list.
            return context.PriceGroupsPrice.AsNoTracking().ToList();
        }
    }
}
