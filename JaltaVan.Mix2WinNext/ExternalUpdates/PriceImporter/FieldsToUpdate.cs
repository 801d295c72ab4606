/*
 * XML block of flags, one for each colorant or product price field; an absent element leaves its
 * flag false.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PriceImporter
{
    [XmlRoot(ElementName = "FieldsToUpdate")]
    public class FieldsToUpdate
    {
        /// <summary>
        /// XmlSerializer reads these as xs:boolean, so the values must be true, false, 1 or 0. A
        /// capitalised True makes deserialisation fail.
        /// </summary>
        [XmlElement(ElementName = "UpdateColorantCost")]
        public bool UpdateColorantCost { get; set; }

        [XmlElement(ElementName = "UpdateColorantTax")]
        public bool UpdateColorantTax { get; set; }

        [XmlElement(ElementName = "UpdateProductBasepaintCost")]
        public bool UpdateProductBasepaintCost { get; set; }

        [XmlElement(ElementName = "UpdateProductBasepaintTax")]
        public bool UpdateProductBasepaintTax { get; set; }

        [XmlElement(ElementName = "UpdateProductBasepaintMinPrice")]
        public bool UpdateProductBasepaintMinPrice { get; set; }

        [XmlElement(ElementName = "UpdateProductBasepaintMaxDiscount")]
        public bool UpdateProductBasepaintMaxDiscount { get; set; }

        [XmlElement(ElementName = "UpdateColorantMargin")]
        public bool UpdateColorantMargin { get; set; }

        [XmlElement(ElementName = "UpdateProductMargins")]
        public bool UpdateProductMargins { get; set; }
    }
}
