namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the options of the active dispenser.
    /// </summary>
    public class SaveDispenserOptionsCommand : IM2WNCommand
    {
        /// <summary>
        /// Typed as CfgDispenserOption, not EFSettingBaseEx like
        /// SaveDefaultDispenserSettingsCommand, so the two cannot be swapped.
        /// </summary>
        public SaveDispenserOptionsCommand(IEnumerable<CfgDispenserOption> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<CfgDispenserOption> Settings { get; }
    }
}
