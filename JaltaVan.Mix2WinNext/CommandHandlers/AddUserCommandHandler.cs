/*
 * Adds a user to the main database under an id one above the highest existing UserId.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class AddUserCommandHandler : AsyncCommandHandler<MainDbContext, AddUserCommand>
    {
        public AddUserCommandHandler(IContextFactory<MainDbContext> mainDbFactory) : base(mainDbFactory)
        {
        }

        protected override Task HandleInternalAsync(MainDbContext context, AddUserCommand command)
        {
            var newUserId = 1;  
            
            // With no users, FirstOrDefault on the int column yields 0, so the id stays 1; if the
            // highest id is 7, the new user gets 8.
            var lastUser = context.Users.OrderByDescending(e => e.UserId).Select(u => u.UserId).FirstOrDefault();

            if (lastUser > 0)
            {
                newUserId = lastUser + 1;
            }

            command.User.UserId = newUserId;
            context.Users.Add(command.User);

            // Returning the save task unawaited is enough, because the base class awaits it before
            // disposing the context.
            return context.SaveChangesAsync();
        }
    }
}
