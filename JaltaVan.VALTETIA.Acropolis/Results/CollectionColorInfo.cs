using System;
using JaltaVan.VALTETIA.Acropolis.Collections;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using JaltaVan.VALTETIA.Acropolis.Databases;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.Valviza.ColorCalculations;

    /// <summary>
    /// Contains the information for a color of a color collection.
    /// </summary>
    internal class CollectionColorInfo : JaltaVan.VALTETIA.Interfaces.IColorCollectionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionColorInfo"/> class.
        /// </summary>
        /// <param name="collectionID">The collection ID.</param>
        /// <param name="collectionName">Name of the collection.</param>
        /// <param name="colorID">Color Id.</param>
        /// <param name="colorName">Name of the color.</param>
        /// <param name="colorNumber1">Color number1.</param>
        /// <param name="colorNumber2">Color number2.</param>
        /// <param name="L">Lightness.</param>
        /// <param name="a">The a color parameter.</param>
        /// <param name="b">The b color parameter.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if any parameter, colorName, colorNumber1 or colorNumber2 is null.
        /// Is thrown with as parameter name the name of the parameter that is null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown if colorName, colorNumber1 or colorNumber2 is empty.
        /// Is thrown with as parameter name the name of the parameter that is empty.
        /// </exception>
        public CollectionColorInfo(
            int collectionID,
            string collectionName,
            int colorID,
            string colorName,
            string colorNumber1,
            string colorNumber2,
            double L, double a, double b)
        {
            // Null checks come first so that a null argument raises ArgumentNullException. The
            // IsNullOrEmpty checks below then only catch empty strings. collectionName is not
            // checked and may be null or empty.
            if (colorName == null)
            {
                throw new ArgumentNullException("colorName");
            }

            if (colorNumber1 == null)
            {
                throw new ArgumentNullException("colorNumber1");
            }

            if (colorNumber2 == null)
            {
                throw new ArgumentNullException("colorNumber2");
            }

            if (string.IsNullOrEmpty(colorName))
            {
                throw new ArgumentOutOfRangeException("colorName is empty");
            }

            if (string.IsNullOrEmpty(colorNumber1))
            {
                throw new ArgumentOutOfRangeException("colorNumber1 is empty");
            }

            if (string.IsNullOrEmpty(colorNumber2))
            {
                throw new ArgumentOutOfRangeException("colorNumber2 is empty");
            }

            // Only the D65 10° Lab value is set here. The A and TL84 Lab values, the RGB values
            // and the colour differences keep their defaults until CalculateDifferences runs.
            this.CollectionID = collectionID;
            this.CollectionName = collectionName;
            this.ColorID = colorID;
            this.ColorName = colorName;
            this.ColorNumber1 = colorNumber1;
            this.ColorNumber2 = colorNumber2;
            this.LabD6510 = new LabInfo(L, a, b);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [preferred collection].
        /// </summary>
        /// <value>
        /// <c>true</c> if [preferred collection]; otherwise, <c>false</c>.
        /// </value>
        public bool PreferredCollection
        {
            get;

            set;
        }

        /// <summary>
        /// Gets or sets the first recipe ID.
        /// </summary>
        /// <value>
        /// The first recipe ID.
        /// </value>
        public int FirstRecipeID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the first recipe date.
        /// </summary>
        /// <value>
        /// The first recipe date.
        /// </value>
        public DateTime FirstRecipeDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the first base paint ID.
        /// </summary>
        /// <value>
        /// The first base paint ID.
        /// </value>
        public int FirstBasePaintID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the first market base paint.
        /// </summary>
        /// <value>
        /// The name of the first market base paint.
        /// </value>
        public string FirstMarketBasePaintName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the gloss reflection.
        /// </summary>
        /// <value>
        /// The gloss reflection.
        /// </value>
        public double GlossReflection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reflection.
        /// </summary>
        /// <value>
        /// The reflection.
        /// </value>
        public double[] Reflection { get; set; }

        /// <summary>
        /// Gets the reflection fraction.
        /// </summary>
        /// <value>
        /// The reflection fraction.
        /// </value>
        public double[] ReflectionFraction
        {
            // Reflection holds percentages. Each read returns a new array with every value divided
            // by 100, so 45.0 becomes 0.45. Edits to the returned array do not reach Reflection. A
            // null Reflection gives null and an empty one gives an empty array.
            get
            {
                if (this.Reflection != null)
                {
                    double[] result = new double[Reflection.Length];
                    for (int i = 0; i < Reflection.Length; i++)
                    {
                        result[i] = Reflection[i] / 100.0;
                    }

                    return result;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the RGBA_10.
        /// </summary>
        /// <value>
        /// The RGBA_10.
        /// </value>
        public RGBInfo RGBA_10 { get; set; }

        /// <summary>
        /// Gets or sets the RGBTL84_10.
        /// </summary>
        /// <value>
        /// The RGBTL84_10.
        /// </value>
        public RGBInfo RGBTL84_10 { get; set; }

        /// <summary>
        /// Gets or sets the lab a10.
        /// </summary>
        /// <value>
        /// The lab a10.
        /// </value>
        public LabInfo LabA10
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the de cmc a10.
        /// </summary>
        /// <value>
        /// The de cmc a10.
        /// </value>
        public double dEcmcA10
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dEcmc TL84 10.
        /// </summary>
        /// <value>
        /// The dEcmc TL84 10.
        /// </value>
        public double dEcmcTL8410
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the lab TL84.
        /// </summary>
        /// <value>
        /// The lab TL84.
        /// </value>
        public LabInfo LabTL84
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the collection ID.
        /// </summary>
        /// <value>
        /// The collection ID.
        /// </value>
        public int CollectionID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the collection value.
        /// </summary>
        /// <value>
        /// The collection value.
        /// </value>
        public string CollectionName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color ID.
        /// </summary>
        /// <value>
        /// The color ID.
        /// </value>
        public int ColorID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the color display name.
        /// </summary>
        /// <value>
        /// The color display name.
        /// </value>
        public string ColorDisplayName
        {
            get
            {
                // The parts are joined with commas and null or empty parts are skipped, so no
                // leading, trailing or doubled comma can appear. For example, "Red", "R1" and ""
                // give "Red,R1". If all three are empty the result is an empty string.
                string result = string.Empty;
                if (!string.IsNullOrEmpty(this.ColorName))
                {
                    // result is always empty at this point, so no comma is ever placed before the
                    // name.
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }

                    result += this.ColorName;
                }

                if (!string.IsNullOrEmpty(this.ColorNumber1))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }

                    result += this.ColorNumber1;
                }

                if (!string.IsNullOrEmpty(this.ColorNumber2))
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }

                    result += this.ColorNumber2;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the color value.
        /// </summary>
        /// <value>
        /// The color value.
        /// </value>
        public string ColorName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color number1.
        /// </summary>
        /// <value>
        /// The color number1.
        /// </value>
        public string ColorNumber1
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color number2.
        /// </summary>
        /// <value>
        /// The color number2.
        /// </value>
        public string ColorNumber2
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the lab d6510.
        /// </summary>
        /// <value>
        /// The lab d6510.
        /// </value>
        public LabInfo LabD6510
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the de cmc d6510.
        /// </summary>
        /// <value>
        /// The de cmc d6510.
        /// </value>
        public double dEcmcD6510
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public int Category
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>
        /// The method.
        /// </value>
        public string Method
        {
            get;
            set;
        }

        /// <summary>
        /// Calculates the differences.
        /// </summary>
        /// <param name="info">The collection color info.</param>
        /// <param name="weightTableType">The weight table type.</param>
        /// <param name="sample">The measured sample.</param>
        internal static void CalculateDifferences(JaltaVan.VALTETIA.Interfaces.IColorCollectionInfo info, WeightTableTypes weightTableType, MeasuredSample sample)
        {
            // Fills in the D65 RGB value, the colour differences and the A and TL84 Lab and RGB
            // values of info, measured against sample. sample must already have its LCh values
            // computed from reflections. A sample built with the parameterless constructor has
            // null LCh values and fails below.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }

            // The D65 block runs before any SetObservationConfig call, so it uses whatever
            // settings this new Calculator starts with. Keep it ahead of the A and TL84 blocks.
            Calculator calc = new Calculator(weightTableType);

            double[] LChD65_10 = new double[3];
            calc.GetLChFromLab(info.LabD6510.ToDoubleArray(), ref LChD65_10);

            // The D65 difference uses the stored Lab value, not Reflection, so it is computed even
            // when Reflection is null. The current value goes in by ref and the returned value is
            // written back.
            double dEcmc = info.dEcmcD6510;
            calc.GetdEcmc(sample.LChD65_10.ToDoubleArray(), LChD65_10, ref dEcmc, 1);
            info.dEcmcD6510 = dEcmc;

            double[] XYZ_D65_10 = new double[3];
            calc.GetXYZFromLab(info.LabD6510.ToDoubleArray(), ref XYZ_D65_10);
            // temp is reused by all three RGB conversions. Each RGBInfo is built from its bytes
            // before the next conversion overwrites them.
            byte[] temp = new byte[3];
            calc.GetRGBFromXYZ(XYZ_D65_10, RGBCalculationMatrices.EASYRGB_2, ref temp);
            info.RGBD65_10 = new RGBInfo(temp[0], temp[1], temp[2]);

            // When Reflection is null the A and TL84 values are left as they were, including
            // values from an earlier call.
            if (info.Reflection != null)
            {
                double[] reflectionFraction = info.ReflectionFraction;
                double[] XYZ = new double[3];
                double[] LabA10 = new double[3];
                double[] LChA10 = new double[3];
                // This switch stays in effect on the calculator until the TL84 block switches it
                // again.
                calc.SetObservationConfig(Illuminants.A, Observers.CIE10degree);
                calc.GetXYZFromReflections(reflectionFraction, ref XYZ);
                calc.GetLabFromXYZ(XYZ, ref LabA10);
                calc.GetLChFromLab(LabA10, ref LChA10);
                info.LabA10 = new LabInfo(LabA10);
                dEcmc = info.dEcmcA10;
                calc.GetdEcmc(sample.LChA_10.ToDoubleArray(), LChA10, ref dEcmc, 1);
                info.dEcmcA10 = dEcmc;
                calc.GetRGBFromXYZ(XYZ, RGBCalculationMatrices.EASYRGB_2, ref temp);
                info.RGBA_10 = new RGBInfo(temp[0], temp[1], temp[2]);

                double[] LabTL10 = new double[3];
                double[] LChTL10 = new double[3];
                calc.SetObservationConfig(JaltaVan.Valviza.ColorCalculations.Interop.Illuminants.TL84, JaltaVan.Valviza.ColorCalculations.Interop.Observers.CIE10degree);
                // XYZ still holds the illuminant A values until this call recomputes it under
                // TL84.
                calc.GetXYZFromReflections(reflectionFraction, ref XYZ);
                calc.GetLabFromXYZ(XYZ, ref LabTL10);
                calc.GetLChFromLab(LabTL10, ref LChTL10);
                info.LabTL84 = new LabInfo(LabTL10);
                dEcmc = info.dEcmcTL8410;
                calc.GetdEcmc(sample.LChTL84_10.ToDoubleArray(), LChTL10, ref dEcmc, 1);
                info.dEcmcTL8410 = dEcmc;
                calc.GetRGBFromXYZ(XYZ, RGBCalculationMatrices.EASYRGB_2, ref temp);
                info.RGBTL84_10 = new RGBInfo(temp[0], temp[1], temp[2]);
            }
        }

        /// <summary>
        /// Gets or sets the RG BD65_10.
        /// </summary>
        /// <value>
        /// The RG BD65_10.
        /// </value>
        public RGBInfo RGBD65_10 { get; set; }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current Object.
        /// </returns>
        public override string ToString()
        {
            // Example: "Blues" and "Navy" give "Blues.Navy". A null CollectionName gives ".Navy",
            // because concatenation treats null as empty.
            return this.CollectionName + "." + this.ColorName;
        }
    }
}
