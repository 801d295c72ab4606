/*
 * XML record of one colorant's cost, tax and margin, keyed by colorant ID and carrying a display
 * name.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "ColorantPrices")]
    public class ColorantPrices
    {
        [XmlElement(ElementName = "ColorantID")]
        public int ColorantID { get; set; }

        [XmlElement(ElementName = "Cost")]
        public double Cost { get; set; }

        [XmlElement(ElementName = "Tax")]
        public double Tax { get; set; }

        [XmlElement(ElementName = "Margin")]
        public double Margin { get; set; }

        /// <summary>
        /// Stays null when the element is absent, while the numeric fields stay 0.
        /// </summary>
        [XmlElement(ElementName = "ColorantName")]
        public string ColorantName { get; set; }
    }
}
