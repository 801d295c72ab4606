/*
 * Carries the general settings as EFSettingBaseEx items. The sequence is stored without being
 * enumerated, so null or empty input only shows up when a handler reads it.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the general settings.
    /// </summary>
    public class SaveGeneralSettingsCommand : IM2WNCommand
    {
        public SaveGeneralSettingsCommand(IEnumerable<EFSettingBaseEx> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<EFSettingBaseEx> Settings { get; }
    }
}
