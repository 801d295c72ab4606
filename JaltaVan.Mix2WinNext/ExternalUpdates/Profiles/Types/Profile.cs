/*
 * Root of the M2WInstall XML document that a profile is read from. Each property is one section
 * element whose child rows are all named Table. The item type set on each XmlArrayItem decides how
 * those rows are read. Most settings sections share the Setting row type; the other sections each
 * have their own row class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    [XmlRoot("M2WInstall")]
    public class Profile
    {
        /// <summary>
        /// These rows name sections by their element text, such as "General" or "MusicSettings".
        /// ForcedSetting.ConfigSection turns that text into the enum.
        /// </summary>
        [XmlArray("ForceSettings")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(ForcedSetting))]
        public List<ForcedSetting> ForcedSettings { get; set; }
        /// <summary>
        /// The element names of the Setting sections, General through Layout, are the same texts
        /// that ForcedSetting.ConfigSection recognises, except for the spectro section.
        /// </summary>
        [XmlArray("General")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> GeneralSettings { get; set; }
        [XmlArray("Acropolis")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> AcropolisSettings { get; set; }
        [XmlArray("Color")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> ColorSettings { get; set; }
        [XmlArray("Price")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> PriceSettings { get; set; }
        [XmlArray("Printer")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> PrinterSettings { get; set; }
        [XmlArray("MusicSettings")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> MusicSettings { get; set; }
        [XmlArray("DefaultDispenserOptions")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> DefaultDispenserSettings { get; set; }
        /// <summary>
        /// The element here is SpectroOptions. Its rows are SpectroSetting, which adds spectro id,
        /// model and driver fields on top of Setting.
        /// </summary>
        [XmlArray("SpectroOptions")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(SpectroSetting))]
        public List<SpectroSetting> DefaultSpectroOptions { get; set; }
        [XmlArray("Layout")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Setting))]
        public List<Setting> LayoutSettings { get; set; }
        /// <summary>
        /// UserLevels and Roles both carry a UserLevelID element on their rows.
        /// </summary>
        [XmlArray("UserLevels")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(ProfileUserLevel))]
        public List<ProfileUserLevel> UserLevels { get; set; }
        [XmlArray("Roles")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(ProfileRole))]
        public List<ProfileRole> Roles { get; set; }
        [XmlArray("Menu")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Menu))]
        public List<Menu> Menus { get; set; }
        [XmlArray("Colorants")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Colorant))]
        public List<Colorant> Colorants { get; set; }
        [XmlArray("Brands")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Brand))]
        public List<Brand> Brands { get; set; }
        [XmlArray("Language")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(ProfileLanguage))]
        public List<ProfileLanguage> Languages { get; set; }
        /// <summary>
        /// Each TintingSystem row keeps its colorant ids in a Colorants element.
        /// MalformedXmlArrayWrapper&lt;int&gt; reads it and drops values that are not numbers.
        /// </summary>
        [XmlArray("TintingSystem")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(TintingSystem))]
        public List<TintingSystem> TintingSystems { get; set; }
        /// <summary>
        /// Plain combinations. CanisterColorantMapping below uses the same row type with a
        /// Canisters list added.
        /// </summary>
        [XmlArray("TintingSystemCombis")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(ProfileTintingSystemCombi))]
        public List<ProfileTintingSystemCombi> TintingSystemCombis { get; set; }
        /// <summary>
        /// The rows here are CanisterColorantMapping, so each one carries the combination fields
        /// plus its Can elements.
        /// </summary>
        [XmlArray("CanisterColorantMapping")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(CanisterColorantMapping))]
        public List<CanisterColorantMapping> CanisterColorantMappings { get; set; }
        /// <summary>
        /// Units and Shotsizes both carry a UnitId element on their rows.
        /// </summary>
        [XmlArray("Units")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Unit))]
        public List<Unit> Units { get; set; }
        [XmlArray("Shotsizes")]
        [XmlArrayItem(ElementName = "Table", Type = typeof(Shotsize))]
        public List<Shotsize> Shotsizes { get; set; }
    }
}
