/*
 * One row of the profile's Units section: names, display order, whether the unit measures volume,
 * and its conversion factor.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Unit
    {
        [XmlElement("UnitId")]
        public int UnitId { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("ShortName")]
        public string ShortName { get; set; }
        [XmlElement("DisplayOrder")]
        public int DisplayOrder { get; set; }
        [XmlElement("IsVolume")]
        public bool IsVolume { get; set; }
        /// <summary>
        /// Kept as read from the XML; no conversion is applied here.
        /// </summary>
        [XmlElement("ConversionFactor")]
        public double ConversionFactor { get; set; }
    }
}
