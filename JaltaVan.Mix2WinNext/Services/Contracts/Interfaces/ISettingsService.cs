/*
 * Reads and saves the application's configuration groups. Each group pairs a getter that returns
 * configuration entities with a save method that takes a matching command object. General settings
 * also have typed getters that look a setting up by name. Spectro and dispenser defaults can only
 * be saved, and menu settings can only be read.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using Commands.Contracts.Commands;
    using Entities.Main;

    public interface ISettingsService
    {
        IList<CfgAcropolis> GetAcropolisSettings();
        void SaveAcropolisSettings(SaveAcropolisSettingsCommand command);

        IList<CfgColor> GetColorSettings();
        void SaveColorSettings(SaveColorSettingsCommand command);

        List<string> GetAvailableSpectros();
        CfgSpectro GetActiveSpectro();
        void SetActiveSpectro(SaveActiveSpectroCommand command);

        IList<CfgSpectroOption> GetSpectroOptions();
        void SaveSpectroOptions(SaveSpectroSettingsCommand command);

        List<CfgDispenserOption> GetDispenserOptions();
        void SaveDispenserOptions(SaveDispenserOptionsCommand command);

        IList<CfgGeneralSetting> GetGeneralSettings();
        CfgGeneralSetting GetGeneralSetting(string setting);
        /// <summary>
        /// Each typed getter takes a setting name and a fallback value. When the caller passes no
        /// fallback, it defaults to 0, false or an empty string.
        /// </summary>
        double GetGeneralSettingDouble(string setting, double defaultValue = 0);
        bool GetGeneralSettingBool(string setting, bool defaultValue = false);
        int GetGeneralSettingInt(string setting, int defaultValue = 0);
        long GetGeneralSettingLong(string setting, long defaultValue = 0);
        string GetGeneralSettingString(string setting, string defaultValue = "");
        void SaveGeneralSettings(SaveGeneralSettingsCommand command);

        IList<CfgPriceSetting> GetPriceSettings();
        void SavePriceSettings(SavePriceSettingsCommand command);

        IList<CfgPrinterSetting> GetPrinterSettings();
        void SavePrinterSettings(SavePrinterSettingsCommand command);

        void SaveDefaultDispenserSettings(SaveDefaultDispenserSettingsCommand command);

        void SaveDefaultSpectroSettings(SaveDefaultSpectroSettingsCommand command);

        IList<CfgMusicSetting> GetMusicSettings();
        void SaveMusicSettings(SaveMusicSettingsCommand command);
        /// <summary>
        /// Takes music settings as an enumerable instead of a command object, so it stays separate
        /// from SaveMusicSettings.
        /// </summary>
        void AttemptPasswordCorrection(IEnumerable<CfgMusicSetting> musicSettings);

        IEnumerable<CfgLayoutSetting> GetLayoutSettings();
        void SaveLayoutSettings(SaveLayoutSettingsCommand command);

        IList<CfgMenu> GetMenuSettings();

        IList<CfgSchedule> GetSchedules();
        /// <summary>
        /// Schedules are saved from a plain list rather than a command object, unlike the other
        /// groups.
        /// </summary>
        void SaveSchedules(IList<CfgSchedule> schedules);
    }
}
