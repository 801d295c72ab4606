/*
 * Carries a list of general settings as the payload of a settings-changed message; it only holds
 * the list it was given.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    public class GeneralSettingsChangedMessage
    {
        public GeneralSettingsChangedMessage(IList<CfgGeneralSetting> settings)
        {
            this.Settings = settings;
        }

        public IList<CfgGeneralSetting> Settings { get; private set; }
    }
}
