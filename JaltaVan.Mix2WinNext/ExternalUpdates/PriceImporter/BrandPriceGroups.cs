/*
 * XML record pairing a brand ID with a price group and its price; each element name equals its
 * property name.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "BrandPriceGroups")]
    public class BrandPriceGroups
    {
        [XmlElement(ElementName = "BrandID")]
        public int BrandID { get; set; }

        [XmlElement(ElementName = "PriceGroup")]
        public int PriceGroup { get; set; }

        [XmlElement(ElementName = "Price")]
        public double Price { get; set; }
    }
}
