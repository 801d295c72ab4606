/*
 * Holds one driver link entry: a name, a lab-only flag, a geometry, a link type and a list of
 * supported communication device classes. While unset, the flag, geometry and link type fall back
 * to static defaults shared by all instances. DriverLinkConfiguration can overwrite those defaults
 * from the XML root, and the getters read whichever default is current at the time of the call.
 */
using System.Collections.Generic;

using IConfiguration = JaltaVan.Valviza.Devices.Interop.Configuration;
using IParameterEnumerations = JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Configuration
{
    internal class DriverLink : IConfiguration.IDriverLink
    {
        #region Static
        internal static bool DefaultOnlyLab = false;

        internal static string DefaultGeometry = "D/8 SCI";

        internal static string DefaultLinkType = "Spectro";

        #endregion Static

        #region Fields

        private string _name;

        private IList<IParameterEnumerations.ConnectionDeviceClasses> _communicationDevices = new List<IParameterEnumerations.ConnectionDeviceClasses>();

        /// <summary>
        /// This field is nullable so that "never set" can be told apart from an explicit false;
        /// only null falls back to DefaultOnlyLab.
        /// </summary>
        private bool? _onlylab;

        private string _geometry;

        private string _linkType;

        #endregion Fields

        internal DriverLink()
        {

        }

        #region IDriverLink implementation

        public string Name {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public bool OnlyLab
        {
            get
            {
                return _onlylab.GetValueOrDefault(DriverLink.DefaultOnlyLab);
            }

            set
            {
                _onlylab = value;
            }
        }

        public string LinkType
        {
            get
            {
                // Null, empty and whitespace-only values all count as unset, so assigning "" or "
                // " makes the getter return DefaultLinkType. Geometry uses the same rule.
                if (!string.IsNullOrWhiteSpace(_linkType))
                {
                    return _linkType;
                }

                return DefaultLinkType;
            }

            set
            {
                _linkType = value;
            }
        }

        public string Geometry
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_geometry))
                {
                    return _geometry;
                }

                return DefaultGeometry;
            }

            set
            {
                _geometry = value;
            }
        }

        /// <summary>
        /// Returns the live list with no setter; the configuration parser adds device classes
        /// straight into it.
        /// </summary>
        public IList<IParameterEnumerations.ConnectionDeviceClasses> SupportedCommunicationDevices {
            get
            {
                return _communicationDevices;
            }
        }

        #endregion IDriverLink implementation
    }
}
