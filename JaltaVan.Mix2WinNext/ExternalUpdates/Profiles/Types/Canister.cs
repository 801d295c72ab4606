/*
 * Maps a canister Id and an optional ColorantId from profile XML elements.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Canister
    {
        [XmlElement("Id")]
        public int Id { get; set; }

        [XmlElement("ColorantId")]
        public int? ColorantId { get; set; }
    }
}
