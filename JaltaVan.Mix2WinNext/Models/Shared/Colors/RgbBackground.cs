/*
 * Builds an RGB display color for a substrate from a reflectance curve and keeps the substrate
 * alongside it. One constructor deserializes the curve stored on the entity; the other picks one
 * of three built-in curves by the substrate's name. Both feed the curve to MeasuredSample and copy
 * its RGBD65_10 channels into Rgb, which RgbString formats as hex.
 */
using System;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Valviza.Standards.Base;
using JaltaVan.Valviza.Standards;
using JaltaVan.VALTETIA.Acropolis.Results;
using Substrate = JaltaVan.Mix2WinNext.Database.Brand.Entities.Substrate;

namespace JaltaVan.Mix2WinNext.Models.Shared.Colors
{
    public class RgbBackground
    {
        public RgbBackground(JaltaVan.Mix2WinNext.Entities.Main.Substrate substrate)
        {
            // Only the name is carried over into a new brand-database Substrate; the entity's
            // other fields are not copied.
            Substrate = new Substrate { Name = substrate.Name };

            var reflections = BaseSerialization<JaltaVan.Valviza.Standards.Reflections>.Deserialize(substrate.Reflectance.Data);

            // When the stored data does not deserialize, Rgb is left null.
            if (reflections != null)
            {
                // Start wavelength, interval and count come from the stored geometry, in the same
                // argument order the built-in curves use below.
                var measuredSample = new MeasuredSample(reflections.ReflectionsData.Geometry.FirstWavelength,
                    reflections.ReflectionsData.Geometry.WavelengthInterval,
                    reflections.ReflectionsData.Geometry.WavelengthCount,
                    reflections.ReflectionsData.Reflections, 0,
                    false, true);

                Rgb = new RgbColor(measuredSample.RGBD65_10.R, measuredSample.RGBD65_10.G, measuredSample.RGBD65_10.B);
            }
        }

        public RgbBackground(Substrate substrate)
        {
            Substrate = substrate;

            MeasuredSample measuredSample;
            // Matching is case-sensitive and checked in order, so a name containing both words
            // takes the White curve, and any other name falls to the third curve; Name must be
            // non-null.
            if (Substrate.Name.Contains("White"))
            {
                var wReflections = new Double[] { 0.486540457, 0.749397708, 0.811107455, 0.837609839, 0.853990489, 0.863810278, 0.86863151, 0.870707204, 0.869116989, 0.868298833, 0.870630097, 0.87457329, 0.885048945, 0.894081335, 0.893448742, 0.89199217 };

                // Sixteen samples from 400 at steps of 20 span 400 to 700, one value per array
                // entry.
                measuredSample = new MeasuredSample(400, 20, 16,
                    wReflections, 0,
                    false, true);
            }
            else if (Substrate.Name.Contains("Black"))
            {
                var bReflections = new Double[] { 0.051110125, 0.05128577, 0.051289078, 0.051178383, 0.050958435, 0.050646852, 0.050418606, 0.050079727, 0.049831598, 0.04956779, 0.049566981, 0.049566492, 0.049614915, 0.049748014, 0.050212962, 0.050704992 };

                measuredSample = new MeasuredSample(400, 20, 16,
                    bReflections, 0,
                    false, true);
            }
            else
            {
                var oReflections = new Double[] { 0.1966352266, 0.2049404421, 0.2101766238, 0.212901453, 0.2204111967, 0.3033549584, 0.4550539755, 0.5994310454, 0.696302384, 0.7290534974, 0.7314745031, 0.7264727583, 0.7242979086, 0.7249213703, 0.7247886664, 0.7315016811 };

                measuredSample = new MeasuredSample(400, 20, 16,
                    oReflections, 0,
                    false, true);
            }

            Rgb = new RgbColor(measuredSample.RGBD65_10.R, measuredSample.RGBD65_10.G, measuredSample.RGBD65_10.B);
        }

        public string RgbString
        {
            get
            {
                return Rgb.ToRgbHexString();
            }
        }

        public RgbColor Rgb { get; private set; }

        public Substrate Substrate { get; private set; }
    }
}
