using System;

namespace JaltaVan.Valviza.Standards
{
    /// <summary>
    /// A stored reflectance standard (serialized as XML by <see cref="Base.BaseSerialization{T}"/>).
    /// </summary>
    [Serializable]
    public class Reflections
    {
        public SampleReflections ReflectionsData { get; set; }
    }

    /// <summary>
    /// Reflectances of a sample in percent, with their geometry and the colour values derived from them.
    /// </summary>
    [Serializable]
    public class SampleReflections
    {
        public MeasurementGeometryType Geometry { get; set; }
        public double[] Reflections { get; set; }
        public double[] ReflectionsSCE { get; set; }
        public ReflectionTypes ReflectionType { get; set; }
        public double? Gloss2014UnitsNoSCE { get; set; }
        public double? DcGlossUnitsNoSCE { get; set; }
        public ColorValues D65CIE10Gloss { get; set; }
        public ColorValues D65CIE10NoGloss { get; set; }
        public ColorValues ACIE10Gloss { get; set; }
        public ColorValues ACIE10NoGloss { get; set; }
        public ColorValues TL84CIE10Gloss { get; set; }
        public ColorValues TL84CIE10NoGloss { get; set; }
    }

    /// <summary>
    /// Colour values of a sample under one illuminant and observer.
    /// </summary>
    [Serializable]
    public class ColorValues
    {
        public double[] Lab { get; set; }
        public double[] LCh { get; set; }
        public int[] RGB { get; set; }
    }

    /// <summary>
    /// Wavelength range of a measurement.
    /// </summary>
    [Serializable]
    public class MeasurementGeometryType
    {
        public int FirstWavelength { get; set; }
        public int LastWavelength { get; set; }
        public int WavelengthInterval { get; set; }
        /// <summary>
        /// For example, 400..700 at 10 gives 31. A span that is not a whole multiple of the
        /// interval is truncated, and an interval of 0 throws DivideByZeroException. XmlSerializer
        /// skips this read-only property, so it is never stored.
        /// </summary>
        public int WavelengthCount => (LastWavelength - FirstWavelength) / WavelengthInterval + 1;
    }

    /// <summary>
    /// XmlSerializer stores enum values by name, so renaming a member breaks reading existing
    /// files.
    /// </summary>
    public enum ReflectionTypes
    {
        Theoretical,
        SpectrophotoMeter
    }
}
