/*
 * Registers each brand of the command in the main database's brand configuration. A brand whose
 * GlobalId has no row gets a new row with fixed default flags, and every listed brand, whether new
 * or existing, is marked valid. Names are cut to the column limits with a logged warning, and all
 * changes are saved together at the end.
 */
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddBrandsCommandHandler : CommandHandler<MainDbContext, AddBrandsCommand>
	{
		private readonly ILogger _logger;
		/// <summary>
		/// Both limits are applied through string.Remove, which keeps only the first 50 characters,
		/// so a 63-character name is stored as its first 50 and the cut is logged.
		/// </summary>
		private const int MaxBrandNameLength = 50;
		private const int MaxBrandDatabaseNameLength = 50;

		public AddBrandsCommandHandler(ILogger logger, IContextFactory<MainDbContext> mainDbContext)
		 : base(mainDbContext)
		{
			_logger = logger;
		}

		protected override void HandleInternal(AddBrandsCommand command, MainDbContext context)
		{
			// Loaded once so each lookup below runs in memory; SingleOrDefault there throws if two
			// loaded rows share a BrandId.
			var mainbrands = context.CfgBrands.ToList();

			foreach (var brand in command.Brands)
			{
				var mainBrand = mainbrands.SingleOrDefault(mb => mb.BrandId == brand.GlobalId);
				if (mainBrand == null)
				{
					var brandName = brand.Name;
					var databaseName = command.DatabaseName;
					if (brand.Name.Length > MaxBrandNameLength)
					{
						brandName = brand.Name.Remove(MaxBrandNameLength);
						_logger.Warn($"BrandName: \"{brand.Name}\" was truncated to \"{brandName}\" because it exceeded the {MaxBrandNameLength} character limit.");
					}

					if (command.DatabaseName.Length > MaxBrandDatabaseNameLength)
					{
						databaseName = command.DatabaseName.Remove(MaxBrandDatabaseNameLength);
						_logger.Warn($"DatabaseName: \"{command.DatabaseName}\" was truncated to \"{databaseName}\" because it exceeded the {MaxBrandDatabaseNameLength} character limit.");
					}

					mainBrand = context.CfgBrands.Create();
					mainBrand.BrandId = brand.GlobalId;
					mainBrand.BrandName = brandName;
					mainBrand.DatabaseName = databaseName;
					mainBrand.DefaultBrand = false;
					mainBrand.ColorIndication = false;
					mainBrand.BrandValid = true;
					mainBrand.UserLevel = 20;
					mainBrand.CreateColorDisabled = false;
					mainBrand.V2 = true;

					context.CfgBrands.Add(mainBrand);
				}

				// Runs for found and new rows alike, so an existing brand that was invalid is made
				// valid again.
				mainBrand.BrandValid = true;
			}

			context.SaveChanges();
		}
	}
}
