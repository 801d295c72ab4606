/*
 * XML price row for one combination of brand, product, base paint and can size, with cost, tax,
 * minimum price and maximum discount for the base paint.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "ProductPrices")]
    public class ProductPrices
    {
        [XmlElement(ElementName = "BrandId")]
        public int BrandId { get; set; }

        [XmlElement(ElementName = "ProductID")]
        public int ProductID { get; set; }

        [XmlElement(ElementName = "BasePaintID")]
        public int BasePaintID { get; set; }

        [XmlElement(ElementName = "CanSizeID")]
        public int CanSizeID { get; set; }

        /// <summary>
        /// The element is BasePaintcost with a lowercase c. XmlSerializer matches names exactly and
        /// ignores unknown elements, so a BasePaintCost element leaves this at 0.
        /// </summary>
        [XmlElement(ElementName = "BasePaintcost")]
        public double BasePaintcost { get; set; }

        [XmlElement(ElementName = "BasePaintTax")]
        public double BasePaintTax { get; set; }

        [XmlElement(ElementName = "BasePaintMinPrice")]
        public double BasePaintMinPrice { get; set; }

        [XmlElement(ElementName = "BasePaintMaxDiscount")]
        public double BasePaintMaxDiscount { get; set; }

        [XmlElement(ElementName = "BrandName")]
        public string BrandName { get; set; }
        
        [XmlElement(ElementName = "DatabaseName")]
        public string DatabaseName { get; set; }

        [XmlElement(ElementName = "BasePaintName")]
        public string BasePaintName { get; set; }

        [XmlElement(ElementName = "CanSizeName")]
        public string CanSizeName { get; set; }

        [XmlElement(ElementName = "ProductName")]
        public string ProductName { get; set; }
    }
}
