/*
 * Converts a value of T to and from XML with XmlSerializer. Serialize writes the value to text and
 * parses that text into an XmlDocument. The two Deserialize overloads read the value back from a
 * string or from a document.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JaltaVan.Valviza.Standards.Base
{
    /// <summary>
    /// XML serialization of the standards.
    /// </summary>
    public static class BaseSerialization<T>
    {
        public static XmlDocument Serialize(T value)
        {
            var document = new XmlDocument();
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                document.LoadXml(writer.ToString());
            }

            return document;
        }

        public static T Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                // Here and in the overload below, XmlSerializer throws InvalidOperationException
                // when the XML does not match the shape of T.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static T Deserialize(XmlDocument document)
        {
            using (var reader = new XmlNodeReader(document))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
