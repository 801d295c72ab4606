/*
 * Asynchronously loads every Substrate in the main database with its Reflectance navigation
 * eagerly included, so callers can read reflectance data without further queries; the base class
 * supplies the context through the factory.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindPredefinedSubstrateQueryHandler : AsyncContextQueryHandler<MainDbContext, List<Substrate>>
    {
        public FindPredefinedSubstrateQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        protected override Task<List<Substrate>> HandleInternalAsync(MainDbContext context)
        {
            return context.Substrates.Include(s => s.Reflectance).ToListAsync();
        }
    }
}
