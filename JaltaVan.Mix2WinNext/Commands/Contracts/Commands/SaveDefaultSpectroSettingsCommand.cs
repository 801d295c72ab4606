/*
 * Carries the default spectro options as an IList of main-database CfgSpectroOption rows, held by
 * reference as passed.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the default spectro options.
    /// </summary>
    public class SaveDefaultSpectroSettingsCommand : IM2WNCommand
    {
        public SaveDefaultSpectroSettingsCommand(IList<CfgSpectroOption> settings)
        {
            this.Settings = settings;
        }

        public IList<CfgSpectroOption> Settings { get; }
    }
}
