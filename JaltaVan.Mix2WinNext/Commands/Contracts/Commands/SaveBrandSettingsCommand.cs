/*
 * Carries the CfgBrand rows to save as an IList, so unlike the IEnumerable settings commands it
 * can be indexed and counted.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the brand settings.
    /// </summary>
    public class SaveBrandSettingsCommand : IM2WNCommand
    {
        public SaveBrandSettingsCommand(IList<CfgBrand> settings)
        {
            this.Settings = settings;
        }

        public IList<CfgBrand> Settings { get; }
    }
}
