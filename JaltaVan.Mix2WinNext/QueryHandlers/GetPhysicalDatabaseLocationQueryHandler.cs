using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Database;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Gets where SQL Server keeps the data file of the main database, beside which restored databases go.
    /// </summary>
    public class GetPhysicalDatabaseLocationQueryHandler : QueryHandler<MainDbContext, PhysicalDatabaseLocation>
    {
        public GetPhysicalDatabaseLocationQueryHandler(IContextFactory<MainDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override PhysicalDatabaseLocation HandleInternal(MainDbContext context)
        {
            // Type 0 in sys.database_files is the rows data file, not the log. First throws when
            // no row is returned.
            return new PhysicalDatabaseLocation(context.Database.SqlQuery<string>("SELECT physical_name FROM sys.database_files WHERE type = 0").First());
        }
    }
}
