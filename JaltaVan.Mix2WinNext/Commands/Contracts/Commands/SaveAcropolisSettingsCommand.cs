/*
 * Carries the Acropolis settings to save as EFSettingBaseEx items. The sequence is held as passed
 * and is read only when a handler enumerates it.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the Acropolis settings.
    /// </summary>
    public class SaveAcropolisSettingsCommand : IM2WNCommand
    {
        public SaveAcropolisSettingsCommand(IEnumerable<EFSettingBaseEx> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<EFSettingBaseEx> Settings { get; }
    }
}
