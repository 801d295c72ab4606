/*
 * Looks up one can size by id in the database of the query's main brand and returns it with its
 * unit loaded, or null when no can size has that id.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Cansizes
{
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Cansizes;

    /// <summary>
    /// FindCansizeByIdQueryHandler
    /// </summary>
    public class FindCansizeByIdQueryHandler : BrandQueryHandler<FindCansizeByIdQuery, Cansize>
    {
        /// <summary>
        /// Method FindCansizeByIdQueryHandler
        /// </summary>
        /// <param name="dbContextFactory">The db context factory.</param>
        public FindCansizeByIdQueryHandler(IContextFactory<BrandDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        /// <summary>
        /// Method Handle
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>The Cansize.</returns>
        public override Cansize Handle(FindCansizeByIdQuery query)
        {
            // The database is picked by the main brand's DatabaseName, and the context is disposed
            // when this block ends.
            using (var context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Unit is included eagerly because the context is already disposed by the time the
                // caller reads the entity; FirstOrDefault yields null for an unknown id.
                return context.Cansizes.Include(c => c.Unit).FirstOrDefault(c => c.CansizeId == query.CansizeId);
            }
        }
    }
}
