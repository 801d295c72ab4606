/*
 * One row of the profile's Shotsizes section: the unit it belongs to, its names and its amount.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Shotsize
    {
        [XmlElement("ShotsizeId")]
        public int ShotsizeId { get; set; }
        /// <summary>
        /// Uses the same UnitId element name as the Unit row it refers to.
        /// </summary>
        [XmlElement("UnitId")]
        public int UnitId { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("ShortName")]
        public string ShortName { get; set; }
        [XmlElement("Amount")]
        public double Amount { get; set; }
    }
}
