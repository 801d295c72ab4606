/*
 * Describes the XML document that requests a dispense. Its root element is DispenseRequest and, by
 * XmlSerializer's defaults, it has one child element per property.
 */
using System;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.ThirdParty
{
    [Serializable]
    [XmlRoot(ElementName = "DispenseRequest")]
    public class ThirdPartyDispenseRequest
    {
        public string Reference { get; set; }

        public string DeliveryComment { get; set; }

        /// <summary>
        /// The nullable IDs stay null when their element is absent. This lets the processor tell an
        /// omitted ID from a given one and fall back to the matching name.
        /// </summary>
        public int? BrandID { get; set; }

        public string BrandName { get; set; }

        public int? ProductID { get; set; }

        public string ProductName { get; set; }

        public int? BasePaintID { get; set; }

        public string BasePaintName { get; set; }

        public int? ColorCollectionID { get; set; }

        public string ColorCollectionName { get; set; }

        public int? ColorID { get; set; }

        public string ColorName { get; set; }

        public string ColorNumber1 { get; set; }

        public string ColorNumber2 { get; set; }

        public int? CanSizeID { get; set; }

        public double? CanContents { get; set; }

        public string CanSizeName { get; set; }

        /// <summary>
        /// Not nullable, so a missing element leaves 0, which the processor rejects as fewer than
        /// one can.
        /// </summary>
        public int NumberOfCans { get; set; }

        public string CustomerSex { get; set; }

        public string CustomerFirstName { get; set; }

        public string CustomerLastName { get; set; }

        public string CustomerStreetName { get; set; }

        public string CustomerHouseNumber { get; set; }

        public string CustomerZipCode { get; set; }

        public string CustomerCity { get; set; }

        public string CustomerPhone { get; set; }

        public string CustomerEmail { get; set; }

        public string CustomerComments { get; set; }
    }

}
