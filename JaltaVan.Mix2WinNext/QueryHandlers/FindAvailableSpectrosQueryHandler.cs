/*
 * Returns the spectro model names configured as defaults. These are the CurrentValue of each valid
 * DefaultSpectroOptions row whose OptionName is "Spectro Model", sorted by that value.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Linq;

    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class FindAvailableSpectrosQueryHandler : QueryHandler<MainDbContext, List<string>>
    {
        public FindAvailableSpectrosQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// No Distinct is applied, so repeated values stay in the list, and no matching rows gives
        /// an empty list.
        /// </summary>
        protected override List<string> HandleInternal(MainDbContext context)
        {
            var query = from e in context.DefaultSpectroOptions
                        where e.OptionName == "Spectro Model"
                              && e.Valid == true
                        orderby e.CurrentValue
                        select e.CurrentValue;

            return query.ToList();
        }
    }
}
