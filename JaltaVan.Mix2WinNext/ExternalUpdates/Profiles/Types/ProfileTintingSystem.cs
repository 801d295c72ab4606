/*
 * Holds the two row types used for tinting-system combinations. TintingSystemsMapping has fourteen
 * nullable slots, TintingSysA through TintingSysN, read from a single TintingSystems element.
 * ProfileTintingSystemCombi gives a combination an id and a name and embeds that mapping.
 * CanisterColorantMapping extends the combination type with canisters.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class TintingSystemsMapping
    {
        /// <summary>
        /// Each slot is nullable, so a slot whose element is missing stays null and does not become
        /// zero.
        /// </summary>
        [XmlElement("TintingSysA")]
        public int? TintingSysA { get; set; }
        [XmlElement("TintingSysB")]
        public int? TintingSysB { get; set; }
        [XmlElement("TintingSysC")]
        public int? TintingSysC { get; set; }
        [XmlElement("TintingSysD")]
        public int? TintingSysD { get; set; }
        [XmlElement("TintingSysE")]
        public int? TintingSysE { get; set; }
        [XmlElement("TintingSysF")]
        public int? TintingSysF { get; set; }
        [XmlElement("TintingSysG")]
        public int? TintingSysG { get; set; }
        [XmlElement("TintingSysH")]
        public int? TintingSysH { get; set; }
        [XmlElement("TintingSysI")]
        public int? TintingSysI { get; set; }
        [XmlElement("TintingSysJ")]
        public int? TintingSysJ { get; set; }
        [XmlElement("TintingSysK")]
        public int? TintingSysK { get; set; }
        [XmlElement("TintingSysL")]
        public int? TintingSysL { get; set; }
        [XmlElement("TintingSysM")]
        public int? TintingSysM { get; set; }
        [XmlElement("TintingSysN")]
        public int? TintingSysN { get; set; }
    }

    /// <summary>
    /// Row type for the TintingSystemCombis section and the base of CanisterColorantMapping.
    /// </summary>
    public class ProfileTintingSystemCombi
    {
        [XmlElement("TSCombiID")]
        public int TSCombiId { get; set; }
        [XmlElement("TSCombiName")]
        public string TSCombiName { get; set; }
        /// <summary>
        /// A single nested element holding the fixed slots, not a list of rows.
        /// </summary>
        [XmlElement("TintingSystems")]
        public TintingSystemsMapping TintingSystems { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
