/*
 * One row of the profile's TintingSystem section. It holds the system's numbers, name and region,
 * its colorant ids, and optional unit and shot size ids.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class TintingSystem
    {
        [XmlElement("TintingSystemID")]
        public int TintingSystemId { get; set; }
        [XmlElement("TintingSystemNumber")]
        public int TintingSystemNumber { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("Region")]
        public string Region { get; set; }
        /// <summary>
        /// Read as its own element. Nothing here checks it against the number of ids in
        /// TintingSystemColorants.
        /// </summary>
        [XmlElement("NumberOfColorants")]
        public int NumberOfColorants { get; set; }
        /// <summary>
        /// Read by MalformedXmlArrayWrapper&lt;int&gt;. It keeps every text node inside Colorants
        /// that converts to int and logs and skips the rest, so a text value such as "abc" is left
        /// out instead of failing the whole profile.
        /// </summary>
        [XmlElement("Colorants")]
        public MalformedXmlArrayWrapper<int> TintingSystemColorants { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
        [XmlElement("UnitId")]
        public int? UnitId { get; set; }
        [XmlElement("ShotsizeId")]
        public int? ShotSizeId { get; set; }
    }
}
