/*
 * Maps CfgMusicSetting through SettingConfiguration and sets CurrentValue to maximum length, so a
 * value of any size fits.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgMusicSettingConfiguration : SettingConfiguration<CfgMusicSetting>
    {
        public CfgMusicSettingConfiguration()
        {
            Property(s => s.CurrentValue).IsMaxLength(); // the passwords are stored encrypted
        }
    }
}
