/*
 * One row of the profile's Roles section. Its UserLevelID uses the same element name as the
 * ProfileUserLevel id.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class ProfileRole
    {
        [XmlElement("RoleID")]
        public int RoleId { get; set; }
        [XmlElement("RoleName")]
        public string RoleName { get; set; }
        [XmlElement("UserLevelID")]
        public int UserLevelId { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
