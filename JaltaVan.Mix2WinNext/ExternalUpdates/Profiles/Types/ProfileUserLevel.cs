/*
 * One row of the profile's UserLevels section: an id, a level, a password, a login flag and
 * visibility.
 */
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class ProfileUserLevel
    {
        [XmlElement("UserLevelID")]
        public int UserLevelId { get; set; }
        /// <summary>
        /// The UserLevel element fills UserLevel1. It is separate from UserLevelId, which comes
        /// from UserLevelID.
        /// </summary>
        [XmlElement("UserLevel")]
        public int UserLevel1 { get; set; }
        [XmlElement("Password")]
        public string Password { get; set; }
        [XmlElement("EnableLogin")]
        public bool? EnableLogin { get; set; }
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
