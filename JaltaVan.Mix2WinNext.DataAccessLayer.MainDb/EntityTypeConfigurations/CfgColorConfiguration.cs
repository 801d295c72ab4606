/*
 * Maps CfgColor to the CfgColor table; everything else comes from SettingConfiguration.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgColorConfiguration : SettingConfiguration<CfgColor>
    {
        public CfgColorConfiguration()
        {
            ToTable("CfgColor");
        }
    }
}
