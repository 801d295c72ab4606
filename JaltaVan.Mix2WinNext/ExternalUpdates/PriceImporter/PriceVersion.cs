/*
 * Wraps the price data's version as unparsed text from the Version element.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "PriceVersion")]
    public class PriceVersion
    {
        [XmlElement(ElementName = "Version")]
        public string Version { get; set; }
    }
}
