/*
 * One row of the profile's ForceSettings section. It names a config section and an option and
 * carries two force flags. ConfigSection turns the raw section text into the enum.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class ForcedSetting
    {
        /// <summary>
        /// Matching is exact and case-sensitive. Some section names differ from their enum members:
        /// "MusicSettings" gives Music, "DefaultDispenserOptions" gives DefaultDispenser and
        /// "DefaultSpectros" gives DefaultSpectro. Any other text, including null or "general" in
        /// lower case, gives Unknown.
        /// </summary>
        public ConfigSection ConfigSection
        {
            get
            {
                switch (Section)
                {
                    case "General":
                        return ConfigSection.General;

                    case "Acropolis":
                        return ConfigSection.Acropolis;

                    case "Color":
                        return ConfigSection.Color;

                    case "Price":
                        return ConfigSection.Price;

                    case "Printer":
                        return ConfigSection.Printer;

                    case "MusicSettings":
                        return ConfigSection.Music;

                    case "DefaultDispenserOptions":
                        return ConfigSection.DefaultDispenser;

                    case "DefaultSpectros":
                        return ConfigSection.DefaultSpectro;

                    case "Layout":
                        return ConfigSection.Layout;

                    default:
                        return ConfigSection.Unknown;
                }
            }
        }

        /// <summary>
        /// Raw CFGSection text; ConfigSection reads it each time it is asked, so nothing is cached.
        /// </summary>
        [XmlElement("CFGSection")]
        public string Section { get; set; }
        [XmlElement("OptionName")]
        public string OptionName { get; set; }
        [XmlElement("ForceUpdate")]
        public Bool ForceUpdate { get; set; }
        [XmlElement("ForceUpdateDevice")]
        public Bool ForceUpdateDevice { get; set; }
    }
}
