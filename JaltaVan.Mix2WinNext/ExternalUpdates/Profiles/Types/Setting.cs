/*
 * A profile settings row that stores its values in the fields of EFSettingBaseEx. Each property
 * declared with new hides the base one so it can carry its own XmlElement name. Its getter and
 * setter read and write the base property, so XmlSerializer fills the entity fields directly.
 */
using System.Xml.Serialization;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Setting : EFSettingBaseEx
    {
        /// <summary>
        /// Because these are hiding members rather than overrides, code holding an EFSettingBaseEx
        /// reference still sees the same values, since every accessor forwards to base.
        /// </summary>
        [XmlElement("OptionName")]
        public new string OptionName
        {
            get { return base.OptionName; }
            set { base.OptionName = value; }
        }

        [XmlElement("CurrentValue")]
        public new string CurrentValue
        {
            get { return base.CurrentValue; }
            set { base.CurrentValue = value; }
        }

        [XmlElement("InputData")]
        public new string InputData
        {
            get { return base.InputData; }
            set { base.InputData = value; }
        }

        [XmlElement("InputType")]
        public new string InputType
        {
            get { return base.InputType; }
            set { base.InputType = value; }
        }

        [XmlElement("UserLevel")]
        public new short UserLevel
        {
            get { return base.UserLevel; }
            set { base.UserLevel = value; }
        }

        [XmlElement("DataType")]
        public new string DataType
        {
            get { return base.DataType; }
            set { base.DataType = value; }
        }

        [XmlElement("Valid")]
        public new bool Valid
        {
            get { return base.Valid; }
            set { base.Valid = value; }
        }

        /// <summary>
        /// IsVisible has no base counterpart and is stored only on this class.
        /// </summary>
        [XmlElement("IsVisible")]
        public Bool IsVisible { get; set; }
    }
}
