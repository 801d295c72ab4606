using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    /// <summary>
    /// Root of a PriceData document, holding the price lists, the price version and the update
    /// flags.
    /// </summary>
    [XmlRoot(ElementName = "PriceData")]
    public class PriceDataDto
    {
        /// <summary>
        /// XmlElement on a list means the items appear as repeated ColorantPrices elements directly
        /// under PriceData, with no wrapping list element. The other lists work the same way.
        /// </summary>
        [XmlElement(ElementName = "ColorantPrices")]
        public List<ColorantPrices> ColorantPrices { get; set; }

        [XmlElement(ElementName = "ProductPrices")]
        public List<ProductPrices> ProductPrices { get; set; }

        [XmlElement(ElementName = "ProductMargins")]
        public List<ProductMargins> ProductMargins { get; set; }

        [XmlElement(ElementName = "PriceGroups")]
        public List<PriceGroups> PriceGroups { get; set; }

        [XmlElement(ElementName = "BrandPriceGroups")]
        public List<BrandPriceGroups> BrandPriceGroups { get; set; }

        /// <summary>
        /// Single child element; null when absent.
        /// </summary>
        [XmlElement(ElementName = "PriceVersion")]
        public PriceVersion PriceVersion { get; set; }

        [XmlElement(ElementName = "FieldsToUpdate")]
        public FieldsToUpdate FieldsToUpdate { get; set; }
    }
}
