/*
 * Creates a color with the next free ID and the two flags from the command, saves it and returns
 * it in a success result.
 */
namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	using System.Data.Entity;
	using System.Linq;
	using System.Threading.Tasks;
	using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
	using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
	using JaltaVan.Mix2WinNext.Database.Brand.Entities;
	using JaltaVan.Mix2WinNext.Factories.Contracts;
	using CSharpFunctionalExtensions;

	public class AddColorCommandHandler : AsyncCommandHandlerWithResult<UserDbContext, AddColorCommand, CSharpFunctionalExtensions.Result<Color>>
	{
		public AddColorCommandHandler(IContextFactory<UserDbContext> dbContextFactory)
			: base(dbContextFactory)
		{
		}

		protected override async Task<CSharpFunctionalExtensions.Result<Color>> HandleInternalAsyncWithResult(UserDbContext context, AddColorCommand command)
		{
			var newColor = new Color();

			// Max over DefaultIfEmpty gives 0 for an empty table, so IDs start at 1; with IDs up
			// to 41 the new color gets 42.
			newColor.ColorId = context.Colors.DefaultIfEmpty().Max(c => c == null ? 0 : c.ColorId) + 1;
			newColor.IsGccrColor = command.IsGccrColor;
			newColor.IsReadymixColor = command.IsReadymixColor;

			context.Colors.Add(newColor);

			await context.SaveChangesAsync().ConfigureAwait(false);

			return Result.Success(newColor);
		}
	}
}
