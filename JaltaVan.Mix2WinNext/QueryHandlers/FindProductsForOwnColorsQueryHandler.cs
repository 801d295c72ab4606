/*
 * Lists the products of one brand from the user database, each with its tinting system, shot size
 * and unit loaded. When the query carries a customer id, the list is narrowed to the products used
 * by that customer's colour collection.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Mix2WinNext.Database.Brand.Entities;
    using Mix2WinNext.DataAccessLayer.UserDb;
    using Mix2WinNext.Factories.Contracts;
    using Queries.Contracts;

    /// <summary>
    /// Finds the products of the own colours of a brand, of one customer when the query names one.
    /// </summary>
    public class FindProductsForOwnColorsQueryHandler : QueryHandler<UserDbContext, FindProductsForOwnColorsQuery, IList<Product>>
    {
        public FindProductsForOwnColorsQueryHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        protected override IList<Product> HandleInternal(UserDbContext context, FindProductsForOwnColorsQuery query)
        {
            // The filter uses query.Brand.Brand.BrandId. AsNoTracking returns detached products,
            // so edits to them are not saved through this context.
            IQueryable<Product> products = context.Products.AsNoTracking().Include(p => p.TintingSystem.Shotsize.Unit)
                .Where(p => p.BrandId == query.Brand.Brand.BrandId);
            if (query.CustomerId.HasValue)
            {
                // This stays an unexecuted query, so the Contains below becomes a subquery in the
                // same SQL statement. A product id listed twice still yields the product once.
                var productIds = context.CustomerColorCollectionColors.Where(cccc => cccc.CustomerId == query.CustomerId.Value).Select(cccc => cccc.ProductId);
                products = products.Where(p => productIds.Contains(p.ProductId));
            }

            return products.ToList();
        }
    }
}
