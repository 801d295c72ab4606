/*
 * One row of the profile's Colorants section, mapped by XmlSerializer from the element names
 * below.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Colorant
    {
        [XmlElement("ColorantID")]
        public int ColorantId { get; set; }
        [XmlElement("ColorantNumber")]
        public string ColorantNumber { get; set; }
        [XmlElement("ColorantName")]
        public string ColorantName { get; set; }
        /// <summary>
        /// Nullable, so a row with no SpecificGravity element is kept with null instead of failing.
        /// </summary>
        [XmlElement("SpecificGravity")]
        public float? SpecificGravity { get; set; }
        /// <summary>
        /// The RGB value is kept as raw text and is not parsed here.
        /// </summary>
        [XmlElement("RGB")]
        public string Rgb { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
