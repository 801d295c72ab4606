/*
 * Defines the message that reports how many dispense jobs an external request added, and the XML
 * shapes of a Carma dispense request file. A DispenseRequests root holds the origin, the
 * originating software version and any number of DispenseRequest entries. Each entry carries user,
 * color, base paint and can details, plus a Colorants block with units per liter and one Colorant
 * element per named colorant and its units. The directory watcher sends the message only when the
 * total is above zero.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests
{
    public class ExternalDispenseJobMsg
    {
        /// <summary>
        /// The count is fixed at construction; the watcher passes the sum of NewlyQueuedJobs over
        /// every request file that succeeded in one pass of the folder.
        /// </summary>
        public ExternalDispenseJobMsg(int totalJobsAdded)
        {
            TotalJobsAdded = totalJobsAdded;
        }

        public int TotalJobsAdded { get; }
    }

    // Carma dispense requets are xml formatted and contains colors

    [XmlRoot(ElementName = "Colorant")]
    public class CarmaColorant
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Units")]
        public double Units { get; set; }
    }

    [XmlRoot(ElementName = "Colorants")]
    public class CarmaColorants
    {
        [XmlElement(ElementName = "UnitsPerLiter")]
        public double UnitsPerLiter { get; set; }
        /// <summary>
        /// Because XmlElement sits on a list, each Colorant child appears directly under Colorants
        /// with no extra wrapper, and each one becomes one list entry.
        /// </summary>
        [XmlElement(ElementName = "Colorant")]
        public List<CarmaColorant> Colorant { get; set; }
    }

    /// <summary>
    /// When nested, the element name comes from the XmlElement on the parent property; this XmlRoot
    /// name is used only when the class is serialized on its own.
    /// </summary>
    [XmlRoot(ElementName = "DispenseRequest")]
    public class CarmaSingleDispenseRequest
    {
        [XmlElement(ElementName = "UserName")]
        public string UserName { get; set; }
        [XmlElement(ElementName = "DeliveryComment")]
        public string DeliveryComment { get; set; }
        [XmlElement(ElementName = "FanName")]
        public string FanName { get; set; }
        [XmlElement(ElementName = "ColorName")]
        public string ColorName { get; set; }
        [XmlElement(ElementName = "SourceName")]
        public string SourceName { get; set; }
        [XmlElement(ElementName = "BasePaintName")]
        public string BasePaintName { get; set; }
        [XmlElement(ElementName = "BasePaintAmount")]
        public double BasePaintAmount { get; set; }
        [XmlElement(ElementName = "CanSize")]
        public double CanSize { get; set; }
        [XmlElement(ElementName = "NumberOfCans")]
        public int NumberOfCans { get; set; }
        [XmlElement(ElementName = "Colorants")]
        public CarmaColorants Colorants { get; set; }
    }

    [XmlRoot(ElementName = "DispenseRequests")]
    public class CarmaDispenseRequest
    {
        [XmlElement(ElementName = "RequestOrigin")]
        public string RequestOrigin { get; set; }
        [XmlElement(ElementName = "OriginatingSoftwareVersion")]
        public string OriginatingSoftwareVersion { get; set; }
        /// <summary>
        /// Repeated DispenseRequest elements sit directly under the root, one list entry each.
        /// </summary>
        [XmlElement(ElementName = "DispenseRequest")]
        public List<CarmaSingleDispenseRequest> DispenseRequest { get; set; }
    }
}
