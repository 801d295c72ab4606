/*
 * Adds a name of a given name type to a color-collection color, unless a name of that type already
 * exists for it or the name is blank. When the name type itself has no row yet, it is created from
 * the enum member and saved first. Its short name and display order come from the two helper
 * switches, which support only Numerical and Name. The name row then gets the next free ID, a
 * fixed -1 origin and language, and a search form of the name with punctuation removed.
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
	public class AddColorCollectionColorNameCommandHandler : AsyncCommandHandler<UserDbContext, AddColorCollectionColorNameCommand>
	{
		public AddColorCollectionColorNameCommandHandler(IContextFactory<UserDbContext> contextFactory)
			: base(contextFactory)
		{ }

		protected override async Task HandleInternalAsync(UserDbContext context, AddColorCollectionColorNameCommand command)
		{
			// only add a localised name if it is not already present.
			if (!await context.ColorCollectionColorNames.AnyAsync(cccn =>
				cccn.ColorCollectionColorId == command.ColorCollectionColorId
				&& cccn.ColorNameTypeId == (int)command.ColorNameTypeId).ConfigureAwait(false)
				&& !string.IsNullOrWhiteSpace(command.Name))
			{
				// The type row is looked up by the enum's integer value, the same value stored in
				// ColorNameTypeId on the name row.
				var colorNameType = await context.ColorNameTypes.FirstOrDefaultAsync(e => e.ColorNameTypeId == (int)command.ColorNameTypeId).ConfigureAwait(false);

				if (colorNameType == null)
				{
					colorNameType = new ColorNameType
					{
						ColorNameTypeId = (int)command.ColorNameTypeId,
						Name = command.ColorNameTypeId.ToString(),
						ShortName = GetShortName(command.ColorNameTypeId),
						DisplayOrder = GetDisplayOrder(command.ColorNameTypeId)
					};

					context.ColorNameTypes.Add(colorNameType);
					// Saved on its own, so the type row is already stored when the name row that
					// refers to it is written.
					await context.SaveChangesAsync().ConfigureAwait(false);
				}

				var colorCollectionColorNames = context.ColorCollectionColorNames;
				// ColorNameId follows the max-plus-one rule: an empty table counts as 0, so the
				// first name gets ID 1.
				colorCollectionColorNames.Add(new ColorCollectionColorName
				{
					ColorNameId = await context.ColorCollectionColorNames.DefaultIfEmpty().MaxAsync(cccn => cccn == null ? 0 : cccn.ColorNameId).ConfigureAwait(false) + 1,
					OriginId = -1,
					ColorCollectionColorId = command.ColorCollectionColorId,
					LanguageId = -1,
					DisplayOrder = GetDisplayOrder(command.ColorNameTypeId),
					ColorNameTypeId = (int)command.ColorNameTypeId,
					Name = command.Name,
					SearchName = command.Name.RemovePunctuationMarks()
				});

				await context.SaveChangesAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Called only when the type row is missing; any type other than Numerical or Name throws
		/// NotSupportedException before that row is added.
		/// </summary>
		private string GetShortName(Entities.User.ColorNameTypeId colorNameTypeId)
		{
			switch (colorNameTypeId)
			{
				case Entities.User.ColorNameTypeId.Numerical:
					return "Nr";

				case Entities.User.ColorNameTypeId.Name:
					return "Name";

				default:
					throw new System.NotSupportedException(
						$"ColorNameTypeId type '{colorNameTypeId}' is not supported!");
			}
		}

		/// <summary>
		/// Both supported types share display order 1. This value is used for the new type row and
		/// for the name row, so an unsupported type throws even when its type row already exists.
		/// </summary>
		private int GetDisplayOrder(Entities.User.ColorNameTypeId colorNameTypeId)
		{
			switch (colorNameTypeId)
			{
				case Entities.User.ColorNameTypeId.Numerical:
				case Entities.User.ColorNameTypeId.Name:
					return 1;

				default:
					throw new System.NotSupportedException(
						$"ColorNameTypeId type '{colorNameTypeId}' is not supported!");
			}
		}
	}
}
