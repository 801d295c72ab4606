/*
 * Checks how InShopCalculator decides whether a colour gets the in-shop calculation. The decision
 * draws on the calculation type of the brand or product, the colour's origin, and the colour's
 * availability row for the product. The test builds the program's container, seeds availability
 * rows into a freshly named brand database, and points the brand at that database so the
 * calculator reads those rows. Every decision goes through the local Decide function, which varies
 * only the colour id, the product type and the origin.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.InShopCalculation;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// The in-shop calculation decision: by the brand's, product's or collection's calculation type and the colour's
    /// availability in the product, read from the brand database on the SQL Server stand-in.
    /// </summary>
    [Collection("Commands")]
    public class InShopCalculatorTests
    {
        /// <summary>Before any method that loads the brand entity Brand is compiled.</summary>
        public InShopCalculatorTests() => Databases.PresentationCoreStandIn.Install();

        /// <summary>
        /// FoundColor subclass that only fixes the Origin, so Decide can build a found colour with
        /// a chosen origin and colour id.
        /// </summary>
        private class Found : FoundColor
        {
            public Found(ColorOrigin origin) => this.Origin = origin;
        }

        [Fact]
        public void ShouldUseInshopCalculation_FollowsCalculationTypeAndAvailability()
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // The calculator gets null for these three services, so the assertions below hold only
            // while the decision path does not use them.
            builder.RegisterType<InShopCalculator>().As<IInShopCalculator>()
                .WithParameter(new TypedParameter(typeof(IAcropolisService), null))
                .WithParameter(new TypedParameter(typeof(IRecipeService), null))
                .WithParameter(new TypedParameter(typeof(ISettingsService), null));
            using (var container = builder.Build())
            {
                // Eight hex digits of a new GUID give each run its own database, so rows from
                // earlier runs cannot change the outcome.
                var database = "Mix2WinNextBrandInShop" + Guid.NewGuid().ToString("N").Substring(0, 8);
                using (var c = container.Resolve<IContextFactory<BrandDbContext>>().Create(database))
                {
                    // Colour 1 is stocked in product 1 and colour 2 is not; colour 3 gets no row
                    // at all.
                    c.ColorProductAvailability.Add(new Brand.ColorProductAvailability { ColorId = 1, ProductId = 1, Availability = Brand.ProductAvailabilityType.Stocked });
                    c.ColorProductAvailability.Add(new Brand.ColorProductAvailability { ColorId = 2, ProductId = 1, Availability = Brand.ProductAvailabilityType.NotStocked });
                    c.SaveChanges();
                }

                var calculator = container.Resolve<IInShopCalculator>();
                // DatabaseName makes the calculator read the rows seeded above; with no product
                // type given, the brand's StockedRgb type applies and the decision follows stock.
                var brand = new ExtendedBrand { MainBrand = new CfgBrand { DatabaseName = database }, Brand = new Brand.Brand { InShopCalctypeId = (int)Brand.InShopCalculationType.StockedRgb } };
                bool Decide(int colorId, int? productType = null, ColorOrigin origin = ColorOrigin.Local) =>
                    calculator.ShouldUseInshopCalculation(brand, new Brand.Product { ProductId = 1, InShopCalctypeId = productType }, null, new Found(origin) { ColorId = colorId });

                // Expected with the brand type: colour 1 true (stocked), colour 2 false (not
                // stocked), colour 3 false (no row).
                Assert.True(Decide(1));
                Assert.False(Decide(2));
                Assert.False(Decide(3));
                // A product type overrides the brand's: Legacy turns stocked colour 1 off, while
                // Yes turns unstocked colour 2 on.
                Assert.False(Decide(1, (int)Brand.InShopCalculationType.Legacy));
                Assert.True(Decide(2, (int)Brand.InShopCalculationType.Yes));
                // An Online origin turns colour 1 off even though it is stocked.
                Assert.False(Decide(1, origin: ColorOrigin.Online));
            }
        }
    }
}
