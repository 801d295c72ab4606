/*
 * Carries the printer settings for this command's handler to save, set once at construction.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the printer settings.
    /// </summary>
    public class SavePrinterSettingsCommand : IM2WNCommand
    {
        /// <summary>
        /// The reference is kept, so the caller's collection stays shared.
        /// </summary>
        public SavePrinterSettingsCommand(IEnumerable<EFSettingBaseEx> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<EFSettingBaseEx> Settings { get; }
    }
}
