namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the options of the active spectro.
    /// </summary>
    public class SaveSpectroSettingsCommand : IM2WNCommand
    {
        /// <summary>
        /// Shares its CfgSpectroOption list with SaveDefaultSpectroSettingsCommand. The command
        /// type alone selects the active spectro.
        /// </summary>
        public SaveSpectroSettingsCommand(IList<CfgSpectroOption> settings)
        {
            this.Settings = settings;
        }

        public IList<CfgSpectroOption> Settings { get; }
    }
}
