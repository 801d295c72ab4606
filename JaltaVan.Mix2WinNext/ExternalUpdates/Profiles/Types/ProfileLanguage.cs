/*
 * One row of the profile's Language section: an ISO code, a name, Windows-style language numbers
 * and two flags.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class ProfileLanguage
    {
        [XmlElement("ISOCode")]
        public string IsoCode { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        /// <summary>
        /// All numeric fields are nullable, so a row that leaves any of them out still deserializes
        /// with null there.
        /// </summary>
        [XmlElement("LanguageID")]
        public int? LanguageId { get; set; }
        /// <summary>
        /// The element is SubLanguageId while the property is spelled SublanguageId; the attribute
        /// decides the XML name.
        /// </summary>
        [XmlElement("SubLanguageId")]
        public int? SublanguageId { get; set; }
        [XmlElement("LanguageGroupId")]
        public int? LanguageGroupId { get; set; }
        [XmlElement("CodePage")]
        public int? CodePage { get; set; }
        [XmlElement("CharSet")]
        public int? CharSet { get; set; }
        [XmlElement("DefaultLanguage")]
        public Bool DefaultLanguage { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
