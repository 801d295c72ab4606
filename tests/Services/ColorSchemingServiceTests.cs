/*
 * Builds the full container and seeds a brand database with two colours, then checks
 * IColorSchemingService.GetSchemedColorsAsync both ways. A colour with stored ColorSchemes rows
 * should get its related colours back in slot order. A colour without such rows should get, for
 * each of the six slots the calculator derives from its Lab value, the nearest brand colour. Two
 * candidates sit beside each slot at lightness offsets of -0.8 and +0.3, so the +0.3 one must win
 * every slot.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using JaltaVan.ColorScheming;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Services.ColorScheming;
    using JaltaVan.Valviza.ColorSpaces;
    using Xunit;
    using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>The colour schemes of ColorSchemingService as the composition root joins it, on a brand database of the SQL Server stand-in.</summary>
    [Collection("Commands")]
    public class ColorSchemingServiceTests
    {
        /// <summary>
        /// Serves as the picked colour passed to the service; it adds nothing to FoundColor.
        /// </summary>
        private class Picked : FoundColor
        {
        }

        [Fact]
        public async Task StoredSchemesAreReturnedAndMissingOnesTakeTheBrandColoursNearestTheCalculatedScheme()
        {
            Databases.PresentationCoreStandIn.Install();
            using (var container = CompositionRoot.Build())
            {
                CompositionRoot.InitializeIoC(container);
                // A unique tag names the brand database, so each run seeds a fresh one.
                var tag = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
                var brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 1, BrandName = tag, DatabaseName = "Mix2WinNextBrand" + tag }, Brand = new Brand.Brand { BrandId = 1 } };

                // The scheme the service calculates for Lab 55/40/30; beside each slot's colour a brand colour at dL 0.3 and one at dL -0.8.
                var c = container.Resolve<IColorSchemeCalculator>().CalculateSchemedColors(new Color(new Lab(55, 40, 30), Illuminants.A, Observers.CIE2degree, 400, 20, 16, RGBCalculationMatrices.EASYRGB_2));
                // Item1 to Item6 line up with Neutral1, Neutral2, Tonal1, Tonal2, Designer1 and
                // Designer2, the order Ids reads them in below.
                var slots = new[] { c.Item1, c.Item2, c.Item3, c.Item4, c.Item5, c.Item6 }.Select(s => s.Lab).ToArray();
                using (var db = container.Resolve<IContextFactory<BrandDbContext>>().Create(brand.MainBrand.DatabaseName))
                {
                    // Adds a colour whose colour id and collection-colour id are both id. Only
                    // when a lightness is given does it also store a reflectance with that Lab
                    // value for tinting system 1. Without one, the colour has no Lab value to be
                    // matched on.
                    void Add(int id, double? l = null, double a = 0, double b = 0)
                    {
                        db.Colors.Add(new Brand.Color { ColorId = id, OwnerTypeId = 1 });
                        Databases.BrandColors.Add(db, id, 1, id, "C" + id, id.ToString());
                        if (l.HasValue)
                        {
                            db.Reflectances.Add(new Brand.Reflectance { ReflectanceId = id, Acc = "", CieL = l.Value, Ciea = a, Cieb = b, Rgb = "", Data = "<r/>" });
                            db.ColorReflectances.Add(new Brand.ColorReflectance { ColorId = id, TintingSystemId = 1, ReflectanceId = id });
                        }
                    }

                    db.BrandColorCollections.Add(new Brand.BrandColorCollection { BrandId = 1, ColorCollectionId = 1, Name = tag, ShortName = tag });

                    // Colour 1 has a stored scheme: type t relates to colour 10 + t. Colour 2 has none.
                    Add(1);
                    // Colour 2 carries exactly the Lab value the scheme was calculated from.
                    Add(2, 55, 40, 30);
                    for (var t = 1; t <= 6; t++)
                    {
                        Add(10 + t);
                        db.ColorSchemeTypes.Add(new Brand.ColorSchemeType { ColorSchemeTypeId = t, Name = "T" + t });
                        // Colour 1 relates to colour 10 + t for scheme type t, so its stored
                        // scheme reads 11 to 16.
                        db.ColorSchemes.Add(new Brand.ColorScheme { ColorCollectionColorId = 1, ColorSchemeTypeId = t, RelatedColorCollectionColorId = 10 + t });
                        var lab = slots[t - 1];
                        // The darker candidate for slot t gets id 18 + 2t and the lighter one 19 +
                        // 2t. For t = 1 that gives 20 and 21; for t = 6 it gives 30 and 31.
                        Add(18 + 2 * t, lab.CieL - 0.8, lab.Ciea, lab.Cieb);
                        Add(19 + 2 * t, lab.CieL + 0.3, lab.Ciea, lab.Cieb);
                    }

                    db.SaveChanges();
                }

                var service = container.Resolve<IColorSchemingService>();
                // An unfilled slot reads as 0, so it cannot pass for a real colour in the
                // comparison.
                int[] Ids(ColorScheme s) => new[] { s.Neutral1, s.Neutral2, s.Tonal1, s.Tonal2, s.Designer1, s.Designer2 }.Select(f => f?.ColorCollectionColorId ?? 0).ToArray();
                Assert.Equal(new[] { 11, 12, 13, 14, 15, 16 }, Ids(await service.GetSchemedColorsAsync(brand, new Picked { ColorCollectionColorId = 1 })));
                // Each slot picks 19 + 2t, the candidate 0.3 away in L, over the one 0.8 away: 21,
                // 23 and so on up to 31.
                Assert.Equal(new[] { 21, 23, 25, 27, 29, 31 }, Ids(await service.GetSchemedColorsAsync(brand, new Picked { ColorCollectionColorId = 2, CieL = 55, Ciea = 40, Cieb = 30 })));
            }
        }
    }
}
