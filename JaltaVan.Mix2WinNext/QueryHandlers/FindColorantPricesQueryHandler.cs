namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using DataAccessLayer.MainDb;
    using Entities.Main;
    using Factories.Contracts;
    using Queries.Contracts;

    /// <summary>
    /// The find colorant prices query handler.
    /// </summary>
    public class FindColorantPricesQueryHandler : QueryHandler<MainDbContext, IList<ColorantsPrice>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindColorantPricesQueryHandler"/> class.
        /// </summary>
        public FindColorantPricesQueryHandler(IContextFactory<MainDbContext> mainDbContext)
            : base(mainDbContext)
        {
        }

        /// <inheritdoc cref="QueryHandler{TContext,TQuery,TResult}.HandleInternal"/>
        protected override IList<ColorantsPrice> HandleInternal(MainDbContext context)
        {
            // Returns every price row, unfiltered. The rows are not tracked, so edits to them are
            // not saved through this context.
            return context.ColorantsPrice.AsNoTracking().ToList();
        }
    }
}
