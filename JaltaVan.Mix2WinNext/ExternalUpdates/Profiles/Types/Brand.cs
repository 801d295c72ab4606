/*
 * One row of the profile's Brands section, deserialized by XmlSerializer from the element names
 * given on each property.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Brand
    {
        [XmlElement("BrandID")]
        public int BrandId { get; set; }
        [XmlElement("BrandName")]
        public string BrandName { get; set; }
        [XmlElement("DatabaseName")]
        public string DatabaseName { get; set; }
        [XmlElement("BrandValid")]
        public bool BrandValid { get; set; }
        [XmlElement("DefaultBrand")]
        public bool DefaultBrand { get; set; }
        [XmlElement("ColorIndication")]
        public bool ColorIndication { get; set; }
        [XmlElement("UserLevel")]
        public short UserLevel { get; set; }
        /// <summary>
        /// The CreateColor element fills CreateColorDisabled. Because it is nullable, a missing
        /// element leaves it null rather than false.
        /// </summary>
        [XmlElement("CreateColor")]
        public bool? CreateColorDisabled { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
        /// <summary>
        /// DisplayOrder is kept as text here, while Unit reads its DisplayOrder as an int.
        /// </summary>
        [XmlElement("DisplayOrder")]
        public string DisplayOrder { get; set; }
    }
}
