/*
 * Carries the default dispenser settings as EFSettingBaseEx items. This differs from the dispenser
 * options command, which carries CfgDispenserOption rows for the active dispenser.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the default dispenser settings.
    /// </summary>
    public class SaveDefaultDispenserSettingsCommand : IM2WNCommand
    {
        public SaveDefaultDispenserSettingsCommand(IEnumerable<EFSettingBaseEx> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<EFSettingBaseEx> Settings { get; }
    }
}
