/*
 * Looks up every customer's entry for one color collection color and returns them with the
 * Customer navigation loaded, so callers can read customer details without further queries.
 */
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Linq;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.User;
using System.Data.Entity;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindCustomerColorByColorQueryHandler : QueryHandler<UserDbContext, FindCustomerColorCommentsQuery, IList<CustomerColorCollectionColor>>
    {
        public FindCustomerColorByColorQueryHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Filters on the id taken from the query's ColorCollectionColor. When no customer has that
        /// color, the result is an empty list, not null.
        /// </summary>
        protected override IList<CustomerColorCollectionColor> HandleInternal(UserDbContext context, FindCustomerColorCommentsQuery query)
        {
            return context.CustomerColorCollectionColors
                .Include(cccc => cccc.Customer)
                .Where(cccc => cccc.ColorCollectionColorId == query.ColorCollectionColor.ColorCollectionColorId)
                .ToList();
        }
    }
}
