/*
 * Finds the entry that ties a customer to a color for one product and base paint, and returns it
 * with ProductBasepaint loaded.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Data.Entity;
using System.Linq;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetCustomerColorCollectionColorQueryHandler : QueryHandler<UserDbContext, GetCustomerColorCollectionColorQuery, CustomerColorCollectionColor>
    {
        public GetCustomerColorCollectionColorQueryHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        /// <summary>
        /// All conditions must hold: the customer id, the product id, the base paint name compared
        /// with the input's ProductBasepaint string, and the color id reached through
        /// ColorCollectionColor. Customer, Product and Color on the input must be set, and the
        /// result is null when nothing matches.
        /// </summary>
        protected override CustomerColorCollectionColor HandleInternal(UserDbContext context, GetCustomerColorCollectionColorQuery input)
        {
            return context.CustomerColorCollectionColors
               .Include(cccc => cccc.ProductBasepaint)
               .FirstOrDefault(cccc => cccc.CustomerId == input.Customer.CustomerId
                   && cccc.ProductId == input.Product.ProductId
                   && cccc.ProductBasepaint.Name == input.ProductBasepaint
                   && cccc.ColorCollectionColor.ColorId == input.Color.ColorId
                   && cccc.CustomerId == input.Customer.CustomerId);
        }
    }
}
