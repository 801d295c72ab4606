/*
 * Builds a name-keyed table of DriverLink entries from an embedded XML string and answers lookups
 * against it. The table is a static dictionary filled only while it is still empty, so later
 * instances reuse the entries loaded earlier. Loading first copies root-level attributes into
 * DriverLink's static defaults, then parses each DriverLink child node into an entry. Lookups by
 * an unknown name return an empty list or null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using IConfiguration = JaltaVan.Valviza.Devices.Interop.Configuration;
using IParameterEnumerations = JaltaVan.Valviza.Devices.Interop.ParameterEnumerations;

namespace JaltaVan.Valviza.Devices.Configuration
{
    internal class DriverLinkConfiguration : IConfiguration.IDriverLinkConfiguration
    {
        internal DriverLinkConfiguration()
        {
            #region read in configuration from __linkconfig 
            // Loads only when the shared dictionary is empty. If the XML yields no valid link,
            // every new instance parses it again.
            if (_links.Count == 0)
            {
                XmlDocument xml = new XmlDocument();
                // LoadXml throws on malformed XML and nothing here catches it, so the constructor
                // fails in that case.
                xml.LoadXml(DriverLinks.DriverLink);

                XmlNode driverLink = xml.SelectSingleNode("DriverLinks");
                this.SetDefaults(driverLink);

                XmlNodeList nodes = driverLink.SelectNodes("DriverLink");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        DriverLink link = this.CreateLink(node);
                        if (link != null)
                        {
                            // Dictionary.Add throws ArgumentException on a duplicate key, so link
                            // names must be unique in the XML, compared case-sensitively.
                            _links.Add(link.Name, link);
                        }
                    }
                }
            }
            #endregion read in configuration from __linkconfig 
        }

        public IList<string> GetSupportedDevices()
        {
            return _links.Keys.ToList();
        }

        public IList<IParameterEnumerations.ConnectionDeviceClasses> GetSupportedCommunicationDevices(string spectroType)
        {
            if (_links.ContainsKey(spectroType))
            {
                // Returns the entry's own list, so changes the caller makes to it alter the shared
                // configuration.
                return _links[spectroType].SupportedCommunicationDevices;
            }

            // An unknown type gets a fresh empty list, never null.
            return new List<IParameterEnumerations.ConnectionDeviceClasses>();
        }

        public IConfiguration.IDriverLink GetDriverLink(string name)
        {
            if (_links.ContainsKey(name))
            {
                return _links[name];
            }

            return null;
        }

        #region Internals
        /// <summary>
        /// Returns null when the node is null or has no non-blank Name attribute; the constructor
        /// then skips that node.
        /// </summary>
        private DriverLink CreateLink(XmlNode node)
        {
            DriverLink driverLink = null;

            if (node != null)
            {
                XmlNode attribute = node.Attributes.GetNamedItem("Name");

                if (attribute != null && !string.IsNullOrWhiteSpace(attribute.InnerText))
                {
                    driverLink = new DriverLink { Name = attribute.InnerText };

                    attribute = node.Attributes.GetNamedItem("onlyLab");
                    if (attribute != null)
                    {
                        bool temp;
                        // Any text other than "true" or "false" (case-insensitive) leaves temp
                        // false. The flag is still set explicitly, so an unparsable value yields
                        // false instead of falling back to DefaultOnlyLab.
                        bool.TryParse(attribute.InnerText, out temp);
                        driverLink.OnlyLab = temp;
                    }

                    attribute = node.Attributes.GetNamedItem("defaultGeometry");
                    if (attribute != null)
                    {
                        // An empty attribute is stored, but the getter treats it as unset and
                        // returns the default.
                        driverLink.Geometry = attribute.InnerText;
                    }

                    attribute = node.Attributes.GetNamedItem("defaultLinktype");
                    if (attribute != null)
                    {
                        driverLink.LinkType = attribute.InnerText;
                    }

                    attribute = node.Attributes.GetNamedItem("CommDevices");
                    if (attribute != null)
                    {
                        // Parses a comma-separated list, so "ComPort,USB" adds COMPort and Usb.
                        // Matching ignores case through ToUpper, but entries are not trimmed, so "
                        // USB" matches nothing. Unknown names are dropped silently, and a repeated
                        // name is added twice.
                        foreach (string comDevice in attribute.InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            switch (comDevice.ToUpper())
                            {
                                case "COMPORT":
                                    driverLink.SupportedCommunicationDevices.Add(IParameterEnumerations.ConnectionDeviceClasses.COMPort);
                                    break;

                                case "USB":
                                    driverLink.SupportedCommunicationDevices.Add(IParameterEnumerations.ConnectionDeviceClasses.Usb);
                                    break;

                                case "COMPORT2":
                                    driverLink.SupportedCommunicationDevices.Add(IParameterEnumerations.ConnectionDeviceClasses.COMPort2);
                                    break;

                                case "LAN":
                                    driverLink.SupportedCommunicationDevices.Add(IParameterEnumerations.ConnectionDeviceClasses.Lan);
                                    break;

                                case "MANUFACTURER":
                                    driverLink.SupportedCommunicationDevices.Add(IParameterEnumerations.ConnectionDeviceClasses.Manufacturer);
                                    break;
                            }
                        }
                    }
                }
            }

            return driverLink;
        }

        private void SetDefaults(XmlNode driverLinks)
        {
            if (driverLinks != null)
            {
                XmlNode attribute = driverLinks.Attributes.GetNamedItem("defaultOnlyLab");
                if (attribute != null)
                {
                    // When parsing fails, TryParse writes false into the static default, replacing
                    // the value it held before.
                    bool.TryParse(attribute.InnerText, out DriverLink.DefaultOnlyLab);
                }

                attribute = driverLinks.Attributes.GetNamedItem("defaultGeometry");
                if (attribute != null)
                {
                    DriverLink.DefaultGeometry = attribute.InnerText;
                }

                attribute = driverLinks.Attributes.GetNamedItem("defaultLinktype");
                if (attribute != null)
                {
                    DriverLink.DefaultLinkType = attribute.InnerText;
                }
            }
        }
        #endregion Internals

        #region Fields
        /// <summary>
        /// This dictionary is shared by all instances and is never cleared.
        /// </summary>
        private static Dictionary<string, DriverLink> _links = new Dictionary<string, DriverLink>();
        #endregion Fields
    }
}
