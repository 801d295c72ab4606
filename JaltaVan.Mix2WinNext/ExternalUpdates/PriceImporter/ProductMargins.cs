/*
 * XML margin row for one combination of brand, product, base paint and can size, keyed by the four
 * IDs, with display names alongside.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "ProductMargins")]
    public class ProductMargins
    {
        /// <summary>
        /// The element is BrandId, not BrandID as in BrandPriceGroups, and XML names are
        /// case-sensitive.
        /// </summary>
        [XmlElement(ElementName = "BrandId")]
        public int BrandId { get; set; }

        [XmlElement(ElementName = "ProductID")]
        public int ProductID { get; set; }

        [XmlElement(ElementName = "BasePaintID")]
        public int BasePaintID { get; set; }

        [XmlElement(ElementName = "CanSizeID")]
        public int CanSizeID { get; set; }

        /// <summary>
        /// Margins and Delta are read as xs:double, which uses a dot as the decimal separator
        /// whatever the machine culture.
        /// </summary>
        [XmlElement(ElementName = "Margin1")]
        public double Margin1 { get; set; }

        [XmlElement(ElementName = "Margin2")]
        public double Margin2 { get; set; }

        [XmlElement(ElementName = "Delta")]
        public double Delta { get; set; }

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
