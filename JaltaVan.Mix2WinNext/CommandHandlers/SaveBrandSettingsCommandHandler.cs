/*
 * Applies brand settings to existing CfgBrand rows matched by BrandId. Validity, color indication,
 * default flag, create-color flag and display order are copied onto each match. Brands without a
 * row are skipped, and everything is saved at once.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class SaveBrandSettingsCommandHandler : CommandHandler<MainDbContext, SaveBrandSettingsCommand>
    {
        public SaveBrandSettingsCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
			: base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(SaveBrandSettingsCommand command, MainDbContext context)
        {
			foreach (var setting in command.Settings)
			{
				// SingleOrDefault throws if two rows share the same BrandId, which stops the
				// handler before any change is saved.
				var cfgBrand = context.CfgBrands.SingleOrDefault(e => e.BrandId == setting.BrandId);

				if (cfgBrand != null)
				{
					cfgBrand.BrandValid = setting.BrandValid;
					cfgBrand.ColorIndication = setting.ColorIndication;
					cfgBrand.DefaultBrand = setting.DefaultBrand;	
					cfgBrand.CreateColorDisabled = setting.CreateColorDisabled;	
					cfgBrand.DisplayOrder = setting.DisplayOrder;	
				}
			}

			context.SaveChanges();
        }
    }
}
