/*
 * Asynchronously counts every row in the customer colour collection colours table of the user
 * database. The query's own values are not used, so the count covers all collections, and an empty
 * table gives zero.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Threading.Tasks;

    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetNumberOfCustomerColorsQueryHandler : AsyncContextQueryHandler<UserDbContext, GetNumberOfCustomerColorsQuery, int>
    {
        public GetNumberOfCustomerColorsQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override Task<int> HandleInternalAsync(UserDbContext context, GetNumberOfCustomerColorsQuery query)
        {
            return context.CustomerColorCollectionColors.AsNoTracking().CountAsync();
        }
    }
}
