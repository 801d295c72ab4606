/*
 * Builds one list row that compares a spectro-measured color with a stored collection color, a
 * stored recipe for that color, or a corrected calculated recipe. The row holds a display name,
 * RGB strings, Lab values and CMC color differences for the D65, A and TL84 illuminants. The
 * color-based constructor reads the stored reflectance for the product's tinting system and works
 * out the D65 difference from Lab values. It then calls GetdEcmc for A and TL84, which builds
 * colors from the reflectance curve. The recipe constructors chain into it and may replace Name
 * with a colorant list, while the CalculatedRecipe constructor takes differences already stored on
 * the recipe and reads names from a factory and spectro settings.
 */
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System.Linq;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    /// <summary>
    /// A row for a list of candidate colors or recipes matched against one measured color, exposed
    /// through IUniqueColorProperties.
    /// </summary>
    public class ColorOrRecipeListItem : IUniqueColorProperties
    {
        public ColorOrRecipeListItem(
            Product product,
            FlattenedColorCollectionColor color,
            SpectroMeasuredColor measuredColor,
            ICalculator calculator,
            bool showColorNumber2 = false)
        {
            // Name falls back to the color numbers only when ColorName is blank. For example, with
            // a blank name, numbers "X1" and "X2", showColorNumber2 true and collection name "C",
            // Name becomes "X1, X2, C".
            string str = color.ColorName;

            if (string.IsNullOrWhiteSpace(str))
            {
                str = color.ColorNumberOne;

                if (showColorNumber2 && !string.IsNullOrWhiteSpace(color.ColorNumberTwo))
                {
                    // The separator is added only if ColorNumberOne gave some text, so a blank
                    // first number yields just the second number.
                    str += ((!string.IsNullOrWhiteSpace(str)) ? ", " : string.Empty);
                    str += color.ColorNumberTwo;
                }
            }

            // The collection name is appended even when ColorName was used, so named colors still
            // show their collection.
            if (color.ColorCollection != null)
            {
                str += ", " + color.BrandColorCollectionName;
            }

            this.Name = str;
            this.Color = color;
            this.RgbMeasured = measuredColor.Rgb;
            this.RgbCalculated = color.Rgb;
            this.LAB = new[] { color.CieL.Value, color.CieA.Value, color.CieB.Value };

            // First throws if the color has no reflectance for the product's tinting system, so
            // the product and color must share a tinting system.
            Reflections reflectances = ReflectanceDeserializer.Parse(
                color.Color.ColorReflectances.First(e => e.TintingSystemId == product.TintingSystemId).Reflectance);

            var calc = calculator;
            // The calculator's wavelength geometry must match the parsed reflectance data before
            // GetdEcmc turns that data into XYZ values.
            calc.SetReflectionGeometry(reflectances.ReflectionsData.Geometry.FirstWavelength, reflectances.ReflectionsData.Geometry.WavelengthInterval, reflectances.ReflectionsData.Geometry.LastWavelength);
            double[] LCh = new double[3];
            calc.GetLChFromLab(new double[] { color.CieL.Value, color.CieA.Value, color.CieB.Value }, ref LCh);

            double dEcmc = 0;

            // A Lab-only measurement has no stored LCh, so its D65 Lab is converted first;
            // otherwise the measured D65 LCh is used directly. In both calls the measured LCh
            // comes first and the stored color's LCh second.
            if (measuredColor.LabOnly)
            {
                double[] LCh2 = new double[3];
                calc.GetLChFromLab(new double[] { measuredColor.LabD65_10.L, measuredColor.LabD65_10.A, measuredColor.LabD65_10.B }, ref LCh2);
                calc.GetdEcmc(LCh2, LCh, ref dEcmc, 1.0);
            }
            else
            {
                calc.GetdEcmc(measuredColor.LChD65_10.ToDoubleArray(), LCh, ref dEcmc, 1.0);
            }

            this.dEcmcD6510 = dEcmc;
            // The difference is formatted with three decimals, so 1.23456 becomes "1.235" with the
            // current culture's separator.
            this.Quality = string.Format("{0:N3}", dEcmc);

            // A is computed before TL84, so the shared calculator ends in the TL84 observation
            // setting.
            this.dEcmcA10 = this.GetdEcmc(calculator, Illuminants.A, reflectances, measuredColor);
            this.dEcmcTL84 = this.GetdEcmc(calculator, Illuminants.TL84, reflectances, measuredColor);

            this.ColorName = color.ColorName;
            this.ColorCollectionName = color.BrandColorCollectionName;
            this.ColorNumber1 = color.ColorNumberOne;
        }

        /// <summary>
        /// Shows the recipe by default by passing showRecipe as true.
        /// </summary>
        public ColorOrRecipeListItem(
            Product product,
            Recipe recipe,
            System.Collections.Generic.IList<BrandColorant> colorants,
            FlattenedColorCollectionColor color,
            SpectroMeasuredColor measuredColor,
            Calculator calculator)
            : this(product, recipe, colorants, color, measuredColor, calculator, true)
        {
        }

        /// <summary>
        /// Chains into the color constructor without showColorNumber2, so without showRecipe the
        /// name is the color name or first number plus the collection.
        /// </summary>
        public ColorOrRecipeListItem(
            Product product,
            Recipe recipe,
            System.Collections.Generic.IList<BrandColorant> colorants,
            FlattenedColorCollectionColor color,
            SpectroMeasuredColor measuredColor,
            Calculator calculator,
            bool showRecipe)
            : this(product, color, measuredColor, calculator)
        {
            this.Recipe = recipe;

            if (showRecipe)
            {
                this.Name = string.Empty;

                // Each colorant appears as "name=volume" with three decimals. The colorant list
                // must contain every ColorantId in the recipe, or First throws.
                foreach (var col in recipe.RecipeColorants)
                {
                    double shot = col.Volume;

                    if (this.Name.Length > 0)
                    {
                        this.Name += ", ";
                    }

                    this.Name += colorants.First(e => e.ColorantId == col.ColorantId).Name;
                    this.Name += string.Format("={0:N3}", shot);
                }

                // The base paint name closes the list, for example "Red=1.500, Blue=0.250, Base
                // A".
                this.Name += ", " + recipe.ProductBasepaint.Name;
            }

            // For full measurements the D65 difference is recomputed from the stored Lab and
            // overwrites the values set by the chained constructor. Lab-only measurements keep the
            // chained result.
            if (!measuredColor.LabOnly)
            {
                double dEcmc = 0;
                double[] LCh = new double[3];

                calculator.GetLChFromLab(new double[] { color.CieL.Value, color.CieA.Value, color.CieB.Value }, ref LCh);
                calculator.GetdEcmc(measuredColor.LChD65_10.ToDoubleArray(), LCh, ref dEcmc, 1.0);

                this.dEcmcD6510 = dEcmc;
                this.Quality = string.Format("{0:N3}", dEcmc);
            }

            this.ColorName = color.ColorName;
            this.ColorCollectionName = color.BrandColorCollectionName;
            this.ColorNumber1 = color.ColorNumberOne;
        }

        public ColorOrRecipeListItem(CalculatedRecipe correctedRecipe, FlattenedColorCollectionColor color, SpectroMeasuredColor measuredColor, IUniqueColorPropertiesFactory uniqueColorPropertiesFactory, ISettingsService settingsService)
            : this(correctedRecipe, color, measuredColor, uniqueColorPropertiesFactory, settingsService, true)
        {
        }

        public ColorOrRecipeListItem(CalculatedRecipe correctedRecipe, FlattenedColorCollectionColor color, SpectroMeasuredColor measuredColor, IUniqueColorPropertiesFactory uniqueColorPropertiesFactory, ISettingsService settingsService, bool showRecipe)
        {
            this.CalculatedRecipe = correctedRecipe;
            this.Color = color;
            // Missing Differences give zero differences, and Quality then reads "0.000".
            dEcmcD6510 = correctedRecipe.Differences?.dEcmcD65_10 ?? 0;
            dEcmcA10 = correctedRecipe.Differences?.dEcmcA_10 ?? 0;
            dEcmcTL84 = correctedRecipe.Differences?.dEcmcTL84_10 ?? 0;
            RgbMeasured = measuredColor.Rgb;
            // Missing Qualities leave RgbCalculated and LAB null.
            RgbCalculated = correctedRecipe.Qualities?.RGBD65_10.RGBHexaCode();
            LAB = correctedRecipe.Qualities?.LabD65_10.ToDoubleArray();
            Quality = string.Format("{0:N3}", dEcmcD6510);
            // Blocks on the factory's asynchronous result to fill ColorNumber1 and Comment, which
            // are set only in this constructor.
            IUniqueColorProperties props = uniqueColorPropertiesFactory.CreateAsync().Result;
            ColorNumber1 = props.ColorNumber1;
            Comment = props.Comment;

            if (showRecipe)
            {
                Name = string.Empty;

                foreach (var col in correctedRecipe.Colorants)
                {
                    if (Name.Length > 0)
                    {
                        Name += ", ";
                    }
                    Name += $"{col.Name}={col.Shots:N3}";
                }
                Name += ", " + correctedRecipe.BasePaintName;
            }
            else
            {
                // Without the recipe list, the row shows only the number from the factory.
                Name = ColorNumber1;
            }

            // Both names come from spectro options found by option name, and First throws if
            // either option is absent.
            ColorName = settingsService.GetSpectroOptions().First(e => e.OptionName == Settings.SPECTROCOLORNAME).AsString("");
            ColorCollectionName = settingsService.GetSpectroOptions().First(e => e.OptionName == Settings.SPECTROCOLLECTIONNAME).AsString("");
        }

        public FlattenedColorCollectionColor Color { get; set; }
        public Recipe Recipe { get; set; }
        public CalculatedRecipe CalculatedRecipe { get; set; }
        public double dEcmcD6510 { get; set; }
        public double dEcmcA10 { get; set; }
        public double dEcmcTL84 { get; set; }
        public string Name { get; set; }
        public string Quality { get; set; }
        public string RgbMeasured { get; set; }
        public string RgbCalculated { get; set; }
        public double[] LAB { get; set; }

        /// <summary>
        /// Getter-only properties are set only inside constructors.
        /// </summary>
        public string ColorName { get; }

        public string ColorCollectionName { get; }

        public string ColorNumber1 { get; }

        public string Comment { get; }

        /// <summary>
        /// True whenever the constructor received a non-null color.
        /// </summary>
        public bool IsCollectionColor => Color != null;

        /// <summary>
        /// Returns the CMC difference between the stored reflectance and the measured LCh under the
        /// given illuminant with the 10 degree observer. It also changes the calculator's
        /// observation setting.
        /// </summary>
        private double GetdEcmc(ICalculator calculator, Illuminants illuminant, Reflections reflections, SpectroMeasuredColor measuredColor)
        {
            double[] tmpLch = new double[3];
            double[] tmpLch2 = new double[3];
            double[] XYZ = new double[3];
            double dEcmc = 0;
            calculator.SetObservationConfig(illuminant, Observers.CIE10degree);
            // Reflectances are converted to XYZ, then Lab (held in the first array), then LCh, the
            // form GetdEcmc takes.
            calculator.GetXYZFromReflections(reflections.ReflectionsData.Reflections, ref XYZ);
            calculator.GetLabFromXYZ(XYZ, ref tmpLch);
            calculator.GetLChFromLab(tmpLch, ref tmpLch2);
            // TL84 uses the measured TL84 LCh, and every other illuminant uses the measured A LCh.
            calculator.GetdEcmc((illuminant == Illuminants.TL84 ? measuredColor.LChTL84_10 : measuredColor.LChA_10).ToDoubleArray(), tmpLch2, ref dEcmc, 1.0);
            return dEcmc;
        }
    }
}
