/*
 * Root object of the serialized reflection data, wrapping one ReflectionsData with its geometry,
 * reflection arrays and gloss values. It can be built from a ReflectionsInfo result or from raw
 * geometry and values. IsValid checks it, and ToValvizaStandardsReflections turns it into the
 * Valviza standards form. In that form the reflection arrays are multiplied by 100 and null arrays
 * become empty.
 */
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Valviza.Standards;
using JaltaVan.Valviza.Standards.Base;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    [Serializable]
    public class Reflections
    {
        public Reflections()
        {
        }

        public Reflections(ReflectionsInfo reflections)
        {
            // Geometry is rebuilt from start, interval and count, so the last wavelength is
            // derived as in the Geometry constructor.
            ReflectionsData = new ReflectionsData
            {
                Geometry = new Geometry(reflections.StartWavelength, reflections.WavelengthInterval,
                    reflections.WavelengthCount),
                Reflections = reflections.Reflection,
                ReflectionsSCE = reflections.ReflectionsSCE,
            };
        }

        public Reflections(int startWavelength, int wavelengthInterval, int wavelengthCount, double[] reflection)
        {
            ReflectionsData = new ReflectionsData(startWavelength, wavelengthInterval, wavelengthCount, reflection);
        }

        public ReflectionsData ReflectionsData { get; set; }

        public bool IsValid
        {
            get
            {
                if (ReflectionsData?.Reflections == null)
                {
                    return false;
                }

                // At least 16 values are required, which matches 16 points from 400 to 700 in
                // steps of 20.
                if (ReflectionsData.Reflections.Length < 16)
                {
                    return false;
                }

                // relevant wavelengths;
                if (ReflectionsData.Geometry.FirstWavelength < 400)
                {
                    return false;
                }

                if (ReflectionsData.Geometry.LastWavelength > 700)
                {
                    return false;
                }

                // Only the reflection count and the geometry bounds are checked; ReflectionsSCE
                // and the gloss values pass unchecked.
                return true;
            }
        }

        public Valviza.Standards.Reflections ToValvizaStandardsReflections()
        {
            // Values are multiplied by 100 into new arrays, so this object keeps its own values. A
            // null array becomes an empty one instead of null. The gloss values pass through
            // unchanged into the NoSCE gloss fields.
            return new Valviza.Standards.Reflections
            {
                ReflectionsData = new SampleReflections
                {
                    Geometry = new MeasurementGeometryType
                    {
                        FirstWavelength = ReflectionsData.Geometry.FirstWavelength,
                        LastWavelength = ReflectionsData.Geometry.LastWavelength,
                        WavelengthInterval = ReflectionsData.Geometry.WavelengthInterval
                    },
                    Reflections = ConvertToUnits(ReflectionsData.Reflections) ?? Array.Empty<double>(),
                    ReflectionsSCE = ConvertToUnits(ReflectionsData.ReflectionsSCE) ?? Array.Empty<double>(),
                    ReflectionType = ReflectionTypes.SpectrophotoMeter,
                    Gloss2014UnitsNoSCE = ReflectionsData.Gloss2014Units,
                    DcGlossUnitsNoSCE = ReflectionsData.GlossDataColor
                }
            };
        }

        /// <summary>
        /// Same scaling as ReflectanceDeserializer.ConvertToUnits: a new array with each value
        /// times 100, and null kept as null.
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
    }
}
