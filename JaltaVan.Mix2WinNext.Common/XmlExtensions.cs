namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.IO;
  using System.Xml.Serialization;

  /// <summary>
  /// XML serialization extension methods.
  /// </summary>
  public static class XmlExtensions
  {
    /// <summary>
    /// Deserializes the XML in the stream.
    /// </summary>
    /// <returns>The object, or <c>null</c> when the XML does not hold one.</returns>
    public static T DeserializeXml<T>(this Stream stream)
      where T : class
    {
      return Deserialize<T>(() => new XmlSerializer(typeof(T)).Deserialize(stream));
    }

    /// <summary>
    /// Deserializes the XML the reader reads.
    /// </summary>
    /// <returns>The object, or <c>null</c> when the XML does not hold one.</returns>
    public static T DeserializeXml<T>(this TextReader reader)
      where T : class
    {
      return Deserialize<T>(() => new XmlSerializer(typeof(T)).Deserialize(reader));
    }

    private static T Deserialize<T>(Func<object> deserialize)
      where T : class
    {
      try
      {
        // XmlSerializer wraps malformed XML and conversion errors in InvalidOperationException, so
        // these give null; other exceptions still propagate.
        return deserialize() as T;
      }
      catch (InvalidOperationException)
      {
        return null;
      }
    }
  }
}
