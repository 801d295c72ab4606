/*
 * A settings row for the SpectroOptions section. It adds spectro identity fields to Setting and
 * can turn itself into a CfgSpectroOption.
 */
using System.Xml.Serialization;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class SpectroSetting : Setting
    {
        [XmlElement("SpectroID")]
        public int SpectroId { get; set; }
        [XmlElement("SpectroID1")]
        public int SpectroId1 { get; set; }
        [XmlElement("SpectroModel")]
        public string SpectroModel { get; set; }
        [XmlElement("SpectroDriver")]
        public string SpectroDriver { get; set; }
        /// <summary>
        /// The XML element is IsVisible1, which keeps it apart from the IsVisible element inherited
        /// from Setting.
        /// </summary>
        [XmlElement("IsVisible1")]
        public Bool IsVisible1 { get; set; }

        /// <summary>
        /// Copies SpectroId and the seven forwarded setting values into a new CfgSpectroOption.
        /// SpectroId1, SpectroModel, SpectroDriver, IsVisible and IsVisible1 are not carried over.
        /// </summary>
        public CfgSpectroOption AsCfgSpectroOption()
        {
            return new CfgSpectroOption
            {
                SpectroId = SpectroId,
                CurrentValue = CurrentValue,
                DataType = DataType,
                InputData = InputData,
                InputType = InputType,
                OptionName = OptionName,
                UserLevel = UserLevel,
                Valid = Valid
            };
        }
    }
}
