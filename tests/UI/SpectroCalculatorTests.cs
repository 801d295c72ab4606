/*
 * Checks the spectro search from a measured reflectance curve to the nearest colours in a brand's
 * collection, using ISpectroCalculator as resolved from the program's container. The test first
 * writes delta-E rating thresholds and two display settings into the Main database. SeedBrand then
 * creates a separate brand database holding three colours whose curves sit at known offsets from
 * the measurement. The expected result lists only the colours within the widest threshold, nearest
 * first, each with its delta-E values and a quality label.
 */
namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Enums;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Spectro;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// SpectroCalculator, as the container makes it, from a measured colour to the brand's nearest collection colours.
    /// </summary>
    [Collection("UI")]
    public class SpectroCalculatorTests
    {
        [Fact]
        public async Task AMeasuredColourFindsTheNearestCollectionColoursRatedByTheirDeltaE()
        {
            var container = UiProgram.Value;
            // SeedSpectroAndDispenser clears and rewrites spectro 1's options, so the three
            // delta-E options added next sit beside only the ones it seeds; disposing its result
            // stops the driver.
            using (UiProgram.SeedSpectroAndDispenser("No", "No"))
            {
                using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
                {
                    // Fills the columns an option row needs besides its name and value with empty
                    // text and marks the row valid.
                    T Option<T>(T option, string name, string value) where T : EFSettingBaseEx
                    {
                        option.OptionName = name;
                        option.CurrentValue = value;
                        option.InputData = option.InputType = option.DataType = string.Empty;
                        option.Valid = true;
                        return option;
                    }

                    // The thresholds are 0.7 for excellent, 1.4 for good and 4 for moderate. A
                    // colour at delta-E 0 falls under excellent, and the far colour is expected to
                    // lie beyond 4 and be left out.
                    foreach (var (name, value) in new[] { (Settings.SPECTROOPTIONDEEXCELLENCE, "0.7"), (Settings.SPECTROOPTIONDEGOOD, "1.4"), (Settings.SPECTROOPTIONDEMODERATE, "4") })
                    {
                        c.CfgSpectroOptions.Add(Option(new CfgSpectroOption { SpectroId = 1 }, name, value));
                    }

                    // Existing rows for these two settings are removed before adding, so each
                    // setting ends up with exactly one row holding the value given.
                    c.CfgColors.RemoveRange(c.CfgColors.Where(s => s.OptionName == Settings.COLOROPTIONSHOWCOLORNUMBER2));
                    c.CfgGeneralSettings.RemoveRange(c.CfgGeneralSettings.Where(s => s.OptionName == Settings.GENERALSHOWSPECTROCARDNO));
                    c.CfgColors.Add(Option(new CfgColor(), Settings.COLOROPTIONSHOWCOLORNUMBER2, "true"));
                    c.CfgGeneralSettings.Add(Option(new CfgGeneralSetting(), Settings.GENERALSHOWSPECTROCARDNO, "false"));
                    c.SaveChanges();
                }

                // The measured colour, the same colour in the collection, one slightly lighter and one far lighter.
                double[] Curve(double lift) => Enumerable.Range(0, 16).Select(i => 0.2 + (i * 0.04) + lift).ToArray();
                // Curve(0) runs 0.2, 0.24, and so on up to 0.8 over 16 points; the lift adds the
                // same amount to every point, 0.02 for Lighter and 0.3 for Far.
                var measured = new SpectroMeasuredColor(400, 20, 16, Curve(0));
                // Inside SeedBrand the colours get ids 1, 2 and 3 in this order.
                var (brand, product) = SeedBrand(container, ("Same", Curve(0)), ("Lighter", Curve(0.02)), ("Far", Curve(0.3)));

                var found = await container.Resolve<ISpectroCalculator>().GetColorsAsync(brand, product, measured, SpectroSearchMethod.Colors);

                // Same and Lighter are expected in this order, nearest first; Far, 0.3 higher at
                // every point, is expected to be dropped.
                Assert.Equal(new[] { "Same", "Lighter" }, found.Select(f => f.ColorName));
                // Same has an identical curve, so its delta-E under D65, A and TL84 should be near
                // 0; Lighter's D65 value lies between 0.01 and the moderate threshold of 4.
                Assert.InRange(found[0].dEcmcD6510, 0, 0.01);
                Assert.InRange(found[0].dEcmcA10, 0, 0.01);
                Assert.InRange(found[0].dEcmcTL84, 0, 0.01);
                Assert.InRange(found[1].dEcmcD6510, 0.01, 4);
                // Quality is the translated rating followed by the D65 delta-E formatted with N3
                // in brackets.
                var excellent = container.Resolve<ILocalizationService>().Translate(Translations.Excellent);
                Assert.Equal($"{excellent} ({found[0].dEcmcD6510:N3})", found[0].Quality);
            }
        }

        /// <summary>A brand database of its own: a product, a collection and the colours given, each with its reflectance and a recipe.</summary>
        private static (ExtendedBrand, Brand.Product) SeedBrand(IContainer container, params (string Name, double[] Curve)[] colours)
        {
            // A random eight-hex-digit suffix gives each run its own brand database, so repeated
            // runs do not clash with earlier data.
            var database = "Mix2WinNextBrandSpectro" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var c = container.Resolve<IContextFactory<JaltaVan.Mix2WinNext.Database.Brand.BrandDbContext>>().Create(database))
            {
                // Each of these rows uses the fixed id 1, which ties unit, shotsize, tinting
                // system, brand, product, basepaint, can size, colorant and collection together.
                c.Units.Add(new Brand.Unit { UnitId = 1, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 });
                c.Shotsizes.Add(new Brand.Shotsize { ShotsizeId = 1, Name = "ml", ShortName = "ml", Amount = 1, UnitId = 1 });
                c.TintingSystems.Add(new Brand.TintingSystem { TintingSystemId = 1, Name = "T", ShortName = "T", UnitId = 1, ShotsizeId = 1 });
                c.Brands.Add(new Brand.Brand { BrandId = 1, Name = "B", ShortName = "B", UnitId = 1, InShopCalctypeId = 1 });
                c.Products.Add(new Brand.Product { ProductId = 1, Name = "Wall", ShortName = "W", BrandId = 1, TintingSystemId = 1 });
                c.ProductBasepaints.Add(new Brand.ProductBasepaint { ProductBasepaintId = 1, ProductId = 1, Name = "A", ShortName = "A", Density = 1, MaxColorantPercentage = 10 });
                c.Cansizes.Add(new Brand.Cansize { CansizeId = 1, Contents = 1, UnitId = 1 });
                c.Colorants.Add(new Brand.Colorant { ColorantId = 1, Density = 1 });
                c.BrandColorants.Add(new Brand.BrandColorant { BrandId = 1, ColorantId = 1, Name = "Red oxide", ShortName = "RO" });
                c.TintingSystemColorants.Add(new Brand.TintingSystemColorant { TintingSystemId = 1, ColorantId = 1, Name = "RO", ShortName = "RO" });
                c.ColorCollections.Add(new Brand.ColorCollection { ColorCollectionId = 1, Name = "Fan", ShortName = "Fan" });
                c.BrandColorCollections.Add(new Brand.BrandColorCollection { BrandId = 1, ColorCollectionId = 1, Name = "Fan", ShortName = "Fan" });
                // Colours, reflectances and recipes share the running id, so the n-th colour given
                // gets colour, reflectance and recipe id n.
                var id = 0;
                foreach (var (name, curve) in colours)
                {
                    id++;
                    // The stored Lab values are computed from the curve through the same
                    // SpectroMeasuredColor parameters as the measurement, so the Same colour
                    // matches it exactly.
                    var lab = new SpectroMeasuredColor(400, 20, 16, curve).LabD65_10;
                    c.Colors.Add(new Brand.Color { ColorId = id });
                    Databases.BrandColors.Add(c, id, 1, id, name, name);
                    // The curve is stored in the reflectance's Data column, serialised by
                    // ReflectanceDeserializer.
                    var data = ReflectanceDeserializer.Serialize(new Reflections(400, 20, 16, curve));
                    c.Reflectances.Add(new Brand.Reflectance { ReflectanceId = id, Acc = "", CieL = lab.L, Ciea = lab.A, Cieb = lab.B, Rgb = "808080", Data = data });
                    // Each colour is linked to its reflectance for tinting system 1 and gets a
                    // recipe for basepaint 1 in can size 1.
                    c.ColorReflectances.Add(new Brand.ColorReflectance { ColorId = id, TintingSystemId = 1, ReflectanceId = id });
                    c.Recipes.Add(new Brand.Recipe { RecipeId = id, ProductBasepaintId = 1, ColorId = id, TintingSystemId = 1, CansizeId = 1, Description = name });
                }

                c.SaveChanges();
                // The returned brand pairs a Main-database brand entry naming this database with
                // the brand row just saved, read back from the same context before it is disposed.
                var brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 1, BrandName = "B", DatabaseName = database }, Brand = c.Brands.Single() };
                return (brand, c.Products.Single());
            }
        }
    }
}
