/*
 * Asks the main database's SQL Server for its version text with a raw SQL query and returns the
 * first row.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetSqlVersionQueryHandler : AsyncContextQueryHandler<MainDbContext, GetSqlVersionQuery, string>
    {
        public GetSqlVersionQueryHandler(IContextFactory<MainDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override Task<string> HandleInternalAsync(MainDbContext context, GetSqlVersionQuery query)
        {
            // @@version yields one row of text. FirstOrDefaultAsync returns null only if no row
            // comes back.
            return context.Database.SqlQuery<string>("select @@version").FirstOrDefaultAsync();
        }
    }
}
