/*
 * Converts between the XML text stored in a Reflectance entity and a Reflections object. Parse
 * writes the stored text into a memory stream and deserializes it. It rejects results that fail
 * Reflections.IsValid, copies the entity's gloss values across and divides the reflection arrays
 * by 100. Serialize multiplies the given object's arrays by 100, writes the object as XML and then
 * divides them again. Callers therefore hold the smaller values in memory while the text holds
 * values 100 times larger.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    public static class ReflectanceDeserializer
    {
        public static Reflections Parse(Reflectance reflectance)
        {
            // A null entity yields null instead of an exception.
            if (reflectance == null)
            {
                return null;
            }

            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms))
                {
                    // The writer must be flushed and the stream rewound before reading, or the
                    // deserializer would start at the end of buffered or unwritten data.
                    sw.Write(reflectance.Data);
                    sw.Flush();
                    ms.Position = 0L;

                    var reflections = ms.DeserializeXml<Reflections>();
                    // A null result from DeserializeXml gives null. So does a document that fails
                    // IsValid: fewer than 16 values, or wavelengths outside 400 to 700.
                    if (reflections == null || !reflections.IsValid)
                    {
                        return null;
                    }

                    // Gloss comes from the entity's own fields, and these assignments overwrite
                    // any gloss value deserialized from the XML.
                    reflections.ReflectionsData.Gloss2014Units = reflectance.Gloss2014;
                    reflections.ReflectionsData.GlossDataColor = reflectance.GlossDataColor;
                    // Scaling happens only after validation, and IsValid checks counts and
                    // wavelengths but not magnitudes. For example, a stored 45.0 becomes 0.45.
                    ConvertToFractions(reflections);
                    return reflections;
                }
            }
        }

        public static string Serialize(Reflections reflections)
        {
            // Scales the caller's object in place, so 0.45 becomes 45 in the written XML.
            ConvertToUnits(reflections);

            var serializer = new XmlSerializer(typeof(Reflections));

            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, reflections);
                ms.Position = 0L;

                using (var sr = new StreamReader(ms))
                {
                    var reflectionXml = sr.ReadToEnd();
                    // Dividing by 100 again restores the caller's values before returning, though
                    // the arrays are now new instances.
                    ConvertToFractions(reflections);

                    return reflectionXml;
                }
            }
        }

        private static void ConvertToUnits(Reflections reflections)
        {
            if (reflections?.ReflectionsData?.Reflections != null)
            {
                reflections.ReflectionsData.Reflections = ConvertToUnits(reflections.ReflectionsData.Reflections);
            }

            if (reflections?.ReflectionsData?.ReflectionsSCE != null)
            {
                reflections.ReflectionsData.ReflectionsSCE = ConvertToUnits(reflections.ReflectionsData.ReflectionsSCE);
            }
        }

        private static void ConvertToFractions(Reflections reflections)
        {
            if (reflections?.ReflectionsData?.Reflections != null)
            {
                reflections.ReflectionsData.Reflections = ConvertToFractions(reflections.ReflectionsData.Reflections);
            }

            if (reflections?.ReflectionsData?.ReflectionsSCE != null)
            {
                reflections.ReflectionsData.ReflectionsSCE = ConvertToFractions(reflections.ReflectionsData.ReflectionsSCE);
            }
        }

        /// <summary>
        /// Returns a new array with each value multiplied by 100; the input array is left unchanged
        /// and null stays null.
        /// </summary>
        private static double[] ConvertToUnits(double[] reflections)
        {
            if (reflections == null)
            {
                return null;
            }

            return reflections
                .Select(r => r * 100)
                .ToArray();
        }

        /// <summary>
        /// Divides each value by 100 into a new array; null stays null.
        /// </summary>
        private static double[] ConvertToFractions(double[] reflections)
        {
            if (reflections == null)
            {
                return null;
            }

            return reflections
                .Select(r => r / 100)
                .ToArray();
        }
    }
}
