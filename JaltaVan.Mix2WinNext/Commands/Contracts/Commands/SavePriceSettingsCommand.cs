/*
 * Carries the price settings for this command's handler to save; construction only stores them.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the price settings.
    /// </summary>
    public class SavePriceSettingsCommand : IM2WNCommand
    {
        /// <summary>
        /// No copy or null check is made on the sequence.
        /// </summary>
        public SavePriceSettingsCommand(IEnumerable<EFSettingBaseEx> settings)
        {
            this.Settings = settings;
        }

        public IEnumerable<EFSettingBaseEx> Settings { get; }
    }
}
