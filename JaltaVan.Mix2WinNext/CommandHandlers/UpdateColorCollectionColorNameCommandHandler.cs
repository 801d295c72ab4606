/*
 * Renames one colour collection colour in the user database. The name row is found by colour
 * collection colour id together with name type, and its Name is overwritten with the command's
 * text.
 */
using System.Data.Entity;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class UpdateColorCollectionColorNameCommandHandler : AsyncCommandHandler<UserDbContext, UpdateColorCollectionColorNameCommand>
    {
        public UpdateColorCollectionColorNameCommandHandler(IContextFactory<UserDbContext> contextFactory) : base(contextFactory)
        {
        }

        protected override async Task HandleInternalAsync(UserDbContext context, UpdateColorCollectionColorNameCommand command)
        {
            // The enum name type is cast to int to match the stored numeric column. Only the first
            // matching row is changed, so any other rows with the same pair stay as they are.
            var colorCollectionColorName = await context.ColorCollectionColorNames.FirstOrDefaultAsync(cccn =>
                cccn.ColorCollectionColorId == command.ColorCollectionColorId
                && cccn.ColorNameTypeId == (int)command.ColorNameTypeId).ConfigureAwait(false);
            // When no row exists, nothing is added or saved, and the command ends without error.
            if (colorCollectionColorName != null)
            {
                colorCollectionColorName.Name = command.Name;
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
