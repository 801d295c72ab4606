/*
 * Serializable holder for the reflection arrays, their wavelength geometry and two optional gloss
 * values. The arrays hold small values in memory and values 100 times larger in the XML written by
 * ReflectanceDeserializer.
 */
using JaltaVan.Valviza.Standards;
using System;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    [Serializable]
    public class ReflectionsData
    {
        public double? Gloss2014Units { get; set; }
        public double? GlossDataColor { get; set; }
        public double[] Reflections { get; set; }
        public double[] ReflectionsSCE { get; set; }
        public Geometry Geometry { get; set; }

        public ReflectionsData()
        {
        }

        /// <summary>
        /// Sets only Reflections and Geometry; the gloss values and ReflectionsSCE stay null.
        /// </summary>
        public ReflectionsData(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflection)
        {
            Reflections = reflection;
            Geometry = new Geometry(startWavelength, wavelengthInterval, wavelengthCount);
        }
    }
}
