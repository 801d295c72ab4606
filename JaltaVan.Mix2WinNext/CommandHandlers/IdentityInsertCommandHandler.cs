/*
 * Switches SQL Server's IDENTITY_INSERT on or off for a table in the dbo schema of the user
 * database and returns the value ExecuteSqlCommandAsync reports.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class IdentityInsertCommandHandler : AsyncCommandHandlerWithResult<UserDbContext, IdentityInsertCommand, int>
    {
        public IdentityInsertCommandHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {
        }

        protected override async Task<int> HandleInternalAsyncWithResult(UserDbContext context, IdentityInsertCommand command)
        {
            // Doubling each closing bracket keeps the name inside one bracketed identifier, e.g.
            // a]b becomes [dbo].[a]]b]; the null-conditional avoids calling Replace on a null
            // table name.
            var table = command.Table?.Replace("]", "]]");
            return await context.Database.ExecuteSqlCommandAsync("SET IDENTITY_INSERT " +
                                                                 "[dbo].[" + table + "] " + IdentityInsert(command.IdentityInsert))
                                                                .ConfigureAwait(false);
        }

        private static string IdentityInsert(bool turnOn)
        {
            return turnOn ? "ON" : "OFF";
        }
    }
}
