using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types
{
    /// <summary>
    /// Collects the text nodes under one element as values of T, dropping and logging any that fail
    /// to convert. For example,
    /// &lt;Colorants&gt;&lt;C&gt;3&lt;/C&gt;&lt;C&gt;x&lt;/C&gt;&lt;/Colorants&gt; yields just 3.
    /// The type can only be read.
    /// </summary>
    public class MalformedXmlArrayWrapper<T> : IEnumerable<T>, IXmlSerializable where T : struct
    {
        private readonly IList<T> _list = new List<T>();

        public XmlSchema GetSchema()
        {
            //We implement this interface because we are writing our own xml serializer. This method isn't used though.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The name is kept so the loop can tell the wrapper's own end element apart from the
            // end elements of its children.
            var name = reader.Name;
            //An empty root node has no end node to wait for.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            //Only read while not at the end of the root node.
            while (reader.Read())
            {
                //We're at the end of the root node
                if (reader.Name.Equals(name) && reader.NodeType == XmlNodeType.EndElement)
                {
                    // Moving past the end element leaves the reader on the next sibling, which the
                    // serializer expects once ReadXml returns.
                    reader.Read();
                    return;
                }
                //skip to the text node
                if (reader.NodeType != XmlNodeType.Text) continue;
                try
                {
                    // Convert.ChangeType parses with the current thread culture.
                    var convertedValue = Convert.ChangeType(reader.Value, typeof(T));
                    _list.Add((T) convertedValue);
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is ArgumentNullException || ex is OverflowException)
                {
                    //Sometimes a value typed node also has a string value, causing error messages when deserializing as an int.
                    IoC.Get<ILogger>().LogError(ex, "An exception occured during the deserialization of root node " + name);
                }
            }
        }

        /// <summary>
        /// Writing a containing object with XmlSerializer fails here.
        /// </summary>
        public void WriteXml(XmlWriter writer) => throw new NotSupportedException();

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
