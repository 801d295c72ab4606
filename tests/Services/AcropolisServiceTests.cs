/*
 * Runs IAcropolisService end to end through the Autofac container that CompositionRoot builds.
 * Build first seeds the shared Main database with dispenser 1, its minimum dose option and empty
 * Acropolis options. It then creates a brand database under a fresh name, holding one white base
 * (ID 100) and four colorants whose K and S spectra are set per wavelength from 400 to 700 nm.
 * Each test owns and disposes its container and clears the product cache before calculating. The
 * tests calculate a recipe from the Sample reflectance, correct a recipe short of red and yellow
 * back towards it, and compute the theoretical reflectance of a dispense job. They also check that
 * a base paint constraint keeps red out unless constraints are disabled.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using Xunit;
    using Main = JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Recipe calculation and correction through AcropolisService as the composition root joins it, on a brand database
    /// holding one white base paint and four colorants with their K/S data (the numbers of tests/Acropolis/SampleBank).
    /// </summary>
    [Collection("Commands")]
    public class AcropolisServiceTests
    {
        // The reflectance Acropolis calculates for 950 ml white + 4 shots red + 8 shots yellow (1/48 US fl oz shots).
        private static readonly double[] Sample = { 0.3990, 0.3993, 0.4004, 0.4046, 0.4182, 0.4510, 0.4946, 0.5262, 0.5534, 0.5994, 0.6603, 0.7022, 0.7188, 0.7239, 0.7253, 0.7256 };

        /// <summary>
        /// xUnit constructs the class for every test, so Install runs before each one.
        /// </summary>
        public AcropolisServiceTests() => Databases.PresentationCoreStandIn.Install();

        /// <summary>
        /// A logistic step over wavelength w, 15 nm wide. Far below edge it tends to below, far
        /// above to above, and at edge it is their mean. For red, Edge(400, 580, 0.8, 0.01) is
        /// about 0.8 because exp(-12) is tiny, while Edge(580, 580, 0.8, 0.01) is 0.405.
        /// </summary>
        private static double Edge(double w, double edge, double below, double above) => above + (below - above) / (1 + Math.Exp((w - edge) / 15));

        /// <summary>
        /// Uses reflection to set each property named prefix plus wavelength, such as K400 through
        /// K700, to value(w). The 16 wavelengths from 400 to 700 in steps of 20 match the 16 values
        /// of Sample. A missing property makes GetProperty return null and SetValue throw. The row
        /// is returned so it can be built inline.
        /// </summary>
        private static T Spectra<T>(T row, params (string Prefix, Func<double, double> Value)[] spectra)
        {
            foreach (var (prefix, value) in spectra)
            {
                for (var w = 400; w <= 700; w += 20)
                {
                    typeof(T).GetProperty(prefix + w).SetValue(row, value(w));
                }
            }

            return row;
        }

        /// <summary>
        /// Returns the container for the caller to dispose, the brand and its product. The brand's
        /// DatabaseName points at the new brand database, and the given constraints are written
        /// into that database unchanged.
        /// </summary>
        private static (IContainer Container, ExtendedBrand Brand, Product Product) Build(params ProductBasepaintConstraint[] constraints)
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            var container = builder.Build();
            CompositionRoot.InitializeIoC(container);
            using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // Main database rows outlive a test, so the dispenser and its minimum dose option
                // are added only when missing, keeping one row of each.
                if (!c.CfgDispensers.Any(d => d.DispenserId == 1))
                {
                    c.CfgDispensers.Add(new Main.CfgDispenser { DispenserId = 1, DispenserName = "Stand-in" });
                }

                if (!c.CfgDispenserOptions.Any(s => s.OptionName == Settings.DISPENSEROPTIONMINDOSEAMOUNT))
                {
                    c.CfgDispenserOptions.Add(new Main.CfgDispenserOption { DispenserId = 1, OptionName = Settings.DISPENSEROPTIONMINDOSEAMOUNT, CurrentValue = "0.5", InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                }

                // The Acropolis options without a value: the service takes its defaults.
                foreach (var name in new[] { Settings.ACROPOLISOPTIONMAXDISQUALITY, Settings.ACROPOLISOPTIONMAXCOLORANTS, Settings.ACROPOLISOPTIONPRICEBOTTOMLIMIT, Settings.ACROPOLISOPTIONPRICEUPPERLIMIT, Settings.ACROPOLISOPTIONPRICESCALEEURO, Settings.ACROPOLISOPTIONPRICEFLATTEN, Settings.ACROPOLISLOGLEVEL }.Where(n => !c.CfgAcropolis.Any(s => s.OptionName == n)))
                {
                    c.CfgAcropolis.Add(new Main.CfgAcropolis { OptionName = name, CurrentValue = "", InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                }

                c.SaveChanges();
            }

            // Eight hex digits of a new Guid give every Build its own brand database.
            var database = "Mix2WinNextBrandAcropolis" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // {0} is the element name. Each element holds the dE criterion (weight 2, relevance
            // 0.5, squared) and the price criterion (weight 0.001, linear), the same weights as
            // the criteria in tests/Acropolis/AcropolisTests.cs but without MI.
            var criterion = "<{0}><name>dE</name><function>DECMCD6510</function><weight>2</weight><relevance>0.5</relevance><weighingFormula>SQUARED</weighingFormula><enabled>true</enabled></{0}>"
                + "<{0}><name>price</name><function>PRICE</function><weight>0.001</weight><relevance>0</relevance><weighingFormula>LINEAR</weighingFormula><enabled>true</enabled></{0}>";
            // ml has conversion factor 0.001 against 1 for litre, so the 0.616125 ml shot below is
            // 0.000616125 l.
            var ml = new Unit { UnitId = 1, Name = "ml", ShortName = "ml", IsVolume = true, ConversionFactor = 0.001 };
            var litre = new Unit { UnitId = 2, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 };
            // The CriteriaSet XML repeats the two criteria under each of the four element names
            // OptCriterion, PreoptCriterion, PickAndCalculate and PickAndTryColo.
            var tintingSystem = new TintingSystem
            {
                TintingSystemId = 1, Name = "TS", ShortName = "TS", UnitId = 2, Unit = litre, ShotsizeId = 1,
                Shotsize = new Shotsize { ShotsizeId = 1, Name = "1/48 fl oz", ShortName = "Y", Amount = 0.616125, UnitId = 1, Unit = ml },
                CriteriaSet = new CriteriaSet { CriteriaSetId = 1, Name = "Criteria", Data = "<criteria>" + string.Concat(new[] { "OptCriterion", "PreoptCriterion", "PickAndCalculate", "PickAndTryColo" }.Select(t => string.Format(criterion, t))) + "</criteria>" },
            };
            var product = new Product { ProductId = 1, BrandId = 1, Name = "Wall", ShortName = "Wall", TintingSystemId = 1, TintingSystem = tintingSystem, DateCreated = DateTime.Today };
            var brand = new Brand { BrandId = 1, Name = "Brand", ShortName = "B", UnitId = 2 };
            using (var c = container.Resolve<IContextFactory<BrandDbContext>>().Create(database))
            {
                c.Brands.Add(brand);
                c.Products.Add(product);
                // Base 100 has BasepaintPercentage 95 and colorant limits of 0 to 10 percent. Its
                // K, S, Light, Dark and AbsS values are flat across all 16 wavelengths.
                c.ProductBasepaints.Add(new ProductBasepaint
                {
                    ProductBasepaintId = 100, ProductId = 1, Name = "White", ShortName = "W", Density = 1.3, BasepaintPercentage = 95, MinColorantPercentage = 0, MaxColorantPercentage = 10,
                    ProductBasepaintKS = Spectra(new ProductBasepaintKS { SaundersonK1 = 0.04, SaundersonK2 = 0.6, SaundersonAlpha = 1, GlossCorrection = 0, WetFilmThickness = 100 },
                        ("K", w => 0.0005), ("S", w => 0.05), ("Light", w => 0.85), ("Dark", w => 0.05), ("AbsS", w => 1)),
                });
                // Red and yellow have K 0.8 below 580 and 500 nm and near zero above, blue the
                // other way round around 520 nm, and black has K 1.0 everywhere. All four share S
                // 0.005.
                foreach (var (id, name, k) in new (int, string, Func<double, double>)[]
                {
                    (1, "Red", w => Edge(w, 580, 0.8, 0.01)), (2, "Yellow", w => Edge(w, 500, 0.8, 0.005)), (3, "Blue", w => Edge(w, 520, 0.02, 0.6)), (4, "Black", w => 1.0),
                })
                {
                    // One Colorant instance is shared by the tinting system and brand colorant
                    // rows of the same ID.
                    var colorant = new Colorant { ColorantId = id, Density = 1.5, Rgb = 0x808080 };
                    c.TintingSystemColorants.Add(new TintingSystemColorant { TintingSystemId = 1, ColorantId = id, Name = name, ShortName = name, Colorant = colorant });
                    c.BrandColorants.Add(new BrandColorant { BrandId = 1, ColorantId = id, Name = name, ShortName = name, Colorant = colorant });
                    c.ProductColorants.Add(new ProductColorant { ProductId = 1, TintingSystemId = 1, ColorantId = id });
                    // The colorant K/S rows are tied to base 100, the only base in this database.
                    c.ProductColorantKS.Add(Spectra(new ProductColorantKS { ProductId = 1, TintingSystemId = 1, ColorantId = id, ProductBasepaintId = 100 }, ("K", k), ("S", w => 0.005)));
                }

                // Most tests pass no constraints, so this adds nothing for them.
                c.ProductBasepaintConstraints.AddRange(constraints);
                c.SaveChanges();
            }

            return (container, new ExtendedBrand { MainBrand = new Main.CfgBrand { BrandId = 1, DatabaseName = database }, Brand = brand }, product);
        }

        // A brand recipe for a 1 l can short of red and yellow.
        private static Recipe ShortRecipe() => new Recipe
        {
            ProductBasepaint = new ProductBasepaint { ProductBasepaintId = 100, Density = 1.3 },
            Cansize = new Cansize { Contents = 1, Unit = new Unit { IsVolume = true, ConversionFactor = 1 } },
            RecipeColorants = new[] { (1, 2.5), (2, 6.0) }.Select(rc => new RecipeColorant { ColorantId = rc.Item1, Volume = rc.Item2, TintingSystemColorant = new TintingSystemColorant { Colorant = new Colorant { Density = 1.5 } } }).ToList(),
        };

        [Fact]
        public async Task CalculatesTheSampleRecipe_AndCorrectsARecipeTowardsIt()
        {
            var (container, brand, product) = Build();
            using (container)
            {
                var acropolis = container.Resolve<IAcropolisService>();
                // Every test's new brand database reuses brand 1 and product 1, so the cache is
                // cleared before this test's data is read.
                acropolis.ClearProductCache();
                // Start 400, step 20 and 16 points cover 400 to 700 nm, the same grid as the
                // seeded spectra.
                var sample = new SpectroMeasuredColor(400, 20, 16, Sample);

                var best = (await acropolis.CalculateRecipeAsync(new CalculateRecipeParams(brand, product, sample))).First();
                Assert.Equal("White", best.BasePaintName);
                Assert.InRange(best.Differences.dEcmcD65_10, 0, 0.2);
                // The ranges surround the 4 and 8 shots that Sample was calculated from.
                Assert.InRange(best.Colorants.Single(c => c.Name == "Red").Shots, 3.4, 4.6);
                Assert.InRange(best.Colorants.Single(c => c.Name == "Yellow").Shots, 7.2, 8.8);

                // The recipe short of red and yellow, corrected with its amounts as the minimum: back to the sample's,
                // as the one recipe of a correction, whatever number of calculated recipes the spectro settings give.
                using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
                {
                    // The max calculated recipes option needs a SpectroId, so a spectro is added
                    // when the table is empty.
                    if (!c.CfgSpectroes.Any())
                    {
                        c.CfgSpectroes.Add(new Main.CfgSpectro { SpectroId = 1, SpectroName = "Simulated450Device" });
                        c.SaveChanges();
                    }

                    // Every existing row for the option is removed first, so exactly one remains,
                    // with value 3.
                    c.CfgSpectroOptions.RemoveRange(c.CfgSpectroOptions.Where(s => s.OptionName == Settings.SPECTROMAXCALCULATEDRECIPES));
                    c.CfgSpectroOptions.Add(new Main.CfgSpectroOption { SpectroId = c.CfgSpectroes.First().SpectroId, OptionName = Settings.SPECTROMAXCALCULATEDRECIPES, CurrentValue = "3", InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true });
                    c.SaveChanges();
                }

                var corrected = Assert.Single(await acropolis.CorrectRecipeAsync(new CorrectRecipeParams(brand, product, ShortRecipe(), sample, null, false, ColorCorrectionTypes.RecipeIsMinimum)));
                Assert.InRange(corrected.Differences.dEcmcD65_10, 0, 0.2);
                Assert.InRange(corrected.Colorants.Single(c => c.Name == "Red").Shots, 3.4, 4.6);
                Assert.InRange(corrected.Colorants.Single(c => c.Name == "Yellow").Shots, 7.2, 8.8);

                // The recipe as a virtual brand recipe rebalanced to the measured colour, as the spectro calculator corrects it.
                var rebalanced = (await acropolis.CorrectRecipeAsync(new CorrectRecipeParams(brand, product, ShortRecipe(), sample, null, false, ColorCorrectionTypes.SelectedColorWithRecipeTargetY))).First();
                // Only the first recipe of this correction type is checked, unlike the
                // single-recipe assertion above.
                Assert.InRange(rebalanced.Differences.dEcmcD65_10, 0, 0.2);
            }
        }

        [Fact]
        public void TheTheoreticalReflectanceOfADispensedJob_IsTheSamplesForItsRecipe_AndIsGivenForABaseWithoutPercentage()
        {
            var (container, brand, product) = Build();
            using (container)
            {
                var acropolis = container.Resolve<IAcropolisService>();
                acropolis.ClearProductCache();
                var can = new Cansize { Contents = 1, Unit = new Unit { IsVolume = true, ConversionFactor = 1 } };
                // 4 shots red and 8 yellow on base 100 at BasepaintPercentage 95 is the recipe
                // behind Sample, so each of the 16 values must match it to 3 decimals.
                var job = new DispenseEntity { Brand = brand, Product = product, Cansize = can, ProductBasePaint = new ProductBasepaint { ProductBasepaintId = 100, Density = 1.3, BasepaintPercentage = 95 } };
                job.Colorants.Add(new DispenseColorant(1, "Red", 4, false, 1.5, can, product.TintingSystem.Shotsize, null));
                job.Colorants.Add(new DispenseColorant(2, "Yellow", 8, false, 1.5, can, product.TintingSystem.Shotsize, null));

                var reflectance = acropolis.GetTheoreticalReflectance(job);
                for (var i = 0; i < 16; i++)
                {
                    Assert.Equal(Sample[i], reflectance[i], 3);
                }

                // With no percentage the service still returns a full 16-point reflectance.
                job.ProductBasePaint.BasepaintPercentage = null;
                Assert.Equal(16, acropolis.GetTheoreticalReflectance(job).Length);
            }
        }

        [Fact]
        public async Task AColorantTheConstraintsKeepOutOfTheBase_IsUsedOnlyWithConstraintsDisabled()
        {
            // Red for the white base without any amount: the combination is not allowed.
            var (container, brand, product) = Build(new ProductBasepaintConstraint { ProductBasepaintId = 100, ProductId = 1, TintingSystemId = 1, ColorantId = 1 });
            using (container)
            {
                var acropolis = container.Resolve<IAcropolisService>();
                acropolis.ClearProductCache();
                var sample = new SpectroMeasuredColor(400, 20, 16, Sample);

                // Without red no recipe comes near the sample: none is calculated, and the correction finds none.
                Assert.Empty(await acropolis.CalculateRecipeAsync(new CalculateRecipeParams(brand, product, sample)));
                // The sixth argument false leaves the constraint in force, so the correction,
                // which may not add red, finds no recipe either.
                Assert.Empty(await acropolis.CorrectRecipeAsync(new CorrectRecipeParams(brand, product, ShortRecipe(), sample, null, false, ColorCorrectionTypes.RecipeIsMinimum)));

                // With the constraints disabled the correction adds red.
                var corrected = (await acropolis.CorrectRecipeAsync(new CorrectRecipeParams(brand, product, ShortRecipe(), sample, null, true, ColorCorrectionTypes.RecipeIsMinimum))).First();
                // ShortRecipe holds 2.5 shots red; with true as the sixth argument the correction
                // raises it into the 3.4 to 4.6 range.
                Assert.InRange(corrected.Colorants.Single(c => c.Name == "Red").Shots, 3.4, 4.6);
                Assert.InRange(corrected.Differences.dEcmcD65_10, 0, 0.2);
            }
        }
    }
}
