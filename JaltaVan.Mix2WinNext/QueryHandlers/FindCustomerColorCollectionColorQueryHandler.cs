using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Class for find ccc by Id handler
    /// </summary>
    public class FindCustomerColorCollectionColorQueryHandler :
        AsyncContextQueryHandler<UserDbContext, FindCustomerColorCollectionColorQuery, CustomerColorCollectionColor>
    {
        /// <summary>
        /// Specific constructor to dynamically create the context based on the database id
        /// </summary>
        /// <param name="userDbContextFactory">The user database context factory.</param>
        public FindCustomerColorCollectionColorQueryHandler(IContextFactory<UserDbContext> userDbContextFactory)
            : base(userDbContextFactory)
        {
        }

        /// <summary>
        /// Handles the input query and async
        /// </summary>
        /// <param name="context">The user database context.</param>
        /// <param name="parameters">The input parameters.</param>
        /// <returns>
        /// The output result.
        /// </returns>
        protected override Task<CustomerColorCollectionColor> HandleInternalAsync(
            UserDbContext context,
            FindCustomerColorCollectionColorQuery parameters)
        {
            // The base class disposes the context as soon as this task completes. Every navigation
            // a caller needs must therefore be loaded by these Includes. Results are untracked.
            // SingleOrDefaultAsync returns null when no row matches and throws when more than one
            // row shares the id.
            return context.CustomerColorCollectionColors
                .AsNoTracking()
                .Include(x => x.Customer)
                .Include(x => x.Product.TintingSystem.Shotsize.Unit)
                .Include(x => x.Product.TintingSystem.Unit)
                .Include(x => x.ProductBasepaint)
                .SingleOrDefaultAsync(o => o.ColorCollectionColorId == parameters.ColorCollectionColorId);
        }
    }
}
