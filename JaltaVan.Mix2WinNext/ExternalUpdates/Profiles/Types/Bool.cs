/*
 * Wraps a boolean for XmlSerializer so profile XML element text is read leniently and written back
 * as lowercase "true" or "false". A null instance converts implicitly to false.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    public class Bool : IXmlSerializable
    {
        public bool Value { get; private set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            string v = reader.ReadString();
            reader.ReadEndElement();
            bool b;
            // bool.TryParse ignores case, so "TRUE" parses. Text it rejects, such as "1" or "yes",
            // ends up false.
            if (!bool.TryParse(v, out b))
            {
                b = v.Equals("True");
            }
            Value = b;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(Value ? "true" : "false");
        }

        public static implicit operator bool(Bool val)
        {
            return val != null && val.Value;
        }
    }
}
