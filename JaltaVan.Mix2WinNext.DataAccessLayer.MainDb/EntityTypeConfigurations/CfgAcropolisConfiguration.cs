/*
 * Maps CfgAcropolis to the CfgAcropolis table; the rest of its mapping comes from the shared
 * SettingConfiguration base.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgAcropolisConfiguration : SettingConfiguration<CfgAcropolis>
    {
        public CfgAcropolisConfiguration()
        {
            ToTable("CfgAcropolis");
        }
    }
}
