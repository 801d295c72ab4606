/*
 * One row of the profile's Menu section: an id, a name, a user level and a visibility flag.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Menu
    {
        [XmlElement("MenuID")]
        public int MenuId { get; set; }
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("UserLevel")]
        public int UserLevel { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
