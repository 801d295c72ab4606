/*
 * Looks up an order by its code in the user database. When no order matches, it creates one with
 * that code and saves it, so callers always get an order back.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Data.Entity;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindOrderQueryHandler : AsyncContextQueryHandler<UserDbContext, FindOrderQuery, Order>
    {
        public FindOrderQueryHandler(IContextFactory<UserDbContext> userDbContextFactory) : base(userDbContextFactory)
        {
        }

        private const string None = "NONE";

        protected async override Task<Order> HandleInternalAsync(UserDbContext context, FindOrderQuery parameters)
        {
            // A null, empty or whitespace reference becomes the shared NONE code, so every order
            // without a reference resolves to the same row.
            var localOrderReference = string.IsNullOrWhiteSpace(parameters.OrderReference) ? None : parameters.OrderReference;

            var order = await context.Orders
                .AsNoTracking()
                .FirstOrDefaultAsync(o => o.OrderCode == localOrderReference).ConfigureAwait(false);

            if (order == null)
            {
                order = context.Orders.Create();
                context.Orders.Add(order);
                order.OrderCode = localOrderReference;
                await context.SaveChangesAsync().ConfigureAwait(false);
                // Reloading after the save refreshes the entity from the database, so the returned
                // order carries its stored values rather than only the code set here.
                context.Entry(order).Reload();
            }
            return order;
        }
    }

}
