/*
 * Adds a link between a color, a reflectance and a tinting system, each given by ID in the
 * command, saves it and returns the stored entity in a success result.
 */
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddColorReflectanceCommandHandler : AsyncCommandHandlerWithResult<UserDbContext, AddColorReflectanceCommand, CSharpFunctionalExtensions.Result<ColorReflectance>>
	{
		public AddColorReflectanceCommandHandler(IContextFactory<UserDbContext> dbContextFactory)
			: base(dbContextFactory)
		{
		}

		protected override async Task<CSharpFunctionalExtensions.Result<ColorReflectance>> HandleInternalAsyncWithResult(UserDbContext context, AddColorReflectanceCommand command)
		{
			// No ID is computed here, unlike the other add handlers; the row holds only the three
			// IDs copied from the command, and none of them is checked before the save.
			ColorReflectance colorReflectance = new ColorReflectance
			{
				ColorId = command.ColorId,
				ReflectanceId = command.ReflectanceId,
				TintingSystemId = command.TintingSystemId,
			};

			context.ColorReflectances.Add(colorReflectance);

			await context.SaveChangesAsync().ConfigureAwait(false);

			return CSharpFunctionalExtensions.Result.Success(colorReflectance);
		}
	}
}
