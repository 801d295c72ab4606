/*
 * Creates a row that places a color in a color collection and returns it in a success result. Both
 * inputs are checked for null first. The new ID is one past the highest existing one, and the
 * position fields start on page 1 with no row, column, barcode or display location.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddColorCollectionColorCommandHandler : AsyncCommandHandlerWithResult<UserDbContext, AddColorCollectionColorCommand, CSharpFunctionalExtensions.Result<ColorCollectionColor>>
	{
		public AddColorCollectionColorCommandHandler(IContextFactory<UserDbContext> dbContextFactory)
			: base(dbContextFactory)
		{
		}

		protected override async Task<CSharpFunctionalExtensions.Result<ColorCollectionColor>> HandleInternalAsyncWithResult(UserDbContext context, AddColorCollectionColorCommand command)
		{
			// These checks run before any query, so a null collection or color throws an
			// argument-null exception and nothing is written.
			GeneralExtensions.ThrowArgumentNullIfNull(command.ColorCollection, nameof(command.ColorCollection));
			GeneralExtensions.ThrowArgumentNullIfNull(command.Color, nameof(command.Color));

			var colorCollectionColor = new ColorCollectionColor();

			// DefaultIfEmpty yields a single null on an empty table, which the lambda maps to 0,
			// so the first row gets ID 1; with IDs 3, 5 and 9 present the new row gets 10.
			colorCollectionColor.ColorCollectionColorId =
				context.ColorCollectionColors.DefaultIfEmpty().Max(ccc => ccc == null ? 0 : ccc.ColorCollectionColorId) + 1;
			colorCollectionColor.ColorCollectionId = command.ColorCollection.ColorCollectionId;
			colorCollectionColor.ColorId = command.Color.ColorId;
			colorCollectionColor.PageNr = 1;
			colorCollectionColor.RowNr = null;
			colorCollectionColor.ColumnNr = null;
			colorCollectionColor.Barcode = null;
			colorCollectionColor.PageName = string.Empty;
			colorCollectionColor.RowName = string.Empty;
			colorCollectionColor.ColumnName = string.Empty;
			colorCollectionColor.DisplayLocation = null;

			context.ColorCollectionColors.Add(colorCollectionColor);

			await context.SaveChangesAsync().ConfigureAwait(false);

			// The result is always a success here; a failed save surfaces as an exception instead.
			return CSharpFunctionalExtensions.Result.Success(colorCollectionColor);
		}
	}
}
