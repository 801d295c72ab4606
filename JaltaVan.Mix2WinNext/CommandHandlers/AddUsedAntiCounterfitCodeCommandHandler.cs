/*
 * Stores the command's AntiCounterfitCode in a new UsedAntiCounterfitCode row of the main database
 * and saves it at once.
 */
using System.Data.Entity;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class AddUsedAntiCounterfitCodeCommandHandler : CommandHandler<MainDbContext, AddUsedAntiCounterfitCodeCommand>
    {
        public AddUsedAntiCounterfitCodeCommandHandler(IContextFactory<MainDbContext> mainDbContext) : base(mainDbContext)
        {
        }

        protected override void HandleInternal(AddUsedAntiCounterfitCodeCommand command, MainDbContext context)
        {
            // No existing row is checked first, so each call inserts a new row; SaveChanges runs
            // inside the context the base class opens and disposes.
            context.UsedAntiCounterfitCodes.Add(new UsedAntiCounterfitCode { AntiCounterfitCode = command.AntiCounterfitCode });
            context.SaveChanges();
        }
    }
}
