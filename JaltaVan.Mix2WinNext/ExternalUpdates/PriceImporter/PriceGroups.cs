/*
 * XML record giving the price of one price group, without the brand ID that BrandPriceGroups adds.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "PriceGroups")]
    public class PriceGroups
    {
        [XmlElement(ElementName = "PriceGroup")]
        public int PriceGroup { get; set; }

        [XmlElement(ElementName = "Price")]
        public double Price { get; set; }
    }
}
