/*
 * Carries a list of color settings as a message payload; the constructor stores the given list
 * reference without copying it.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.Models.Shared.Colors
{
    public class ColorSettingsChangedMessage
    {
        public ColorSettingsChangedMessage(IList<CfgColor> settings)
        {
            Settings = settings;
        }

        public IList<CfgColor> Settings { get; private set; }
    }
}
