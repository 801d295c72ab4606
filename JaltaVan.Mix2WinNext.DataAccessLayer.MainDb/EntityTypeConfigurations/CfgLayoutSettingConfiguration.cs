/*
 * Applies the shared option-table mapping to layout settings, adding nothing.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgLayoutSettingConfiguration : SettingConfiguration<CfgLayoutSetting>
    {
    }
}
