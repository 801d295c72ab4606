/*
 * Checks the invoice PriceCalculator builds for one dispense job: base paint and colorant prices
 * with discount and margins, the handling cost, VAT, and the lift to a base paint's minimum price.
 * Before each scenario, the local Prices function rewrites the main database's price settings,
 * base paint prices and colorant prices. The same job is then priced again after each rewrite. The
 * expected numbers follow from the settings written there and are traced in the comments below.
 */
namespace Mix2WinNext.Tests.Services
{
    using System.Collections.Generic;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.UI.Shared.Modules;
    using Xunit;
    using Brand = JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// The price of a dispense through PriceCalculator and PricesService, with the prices in the Main database on the
    /// SQL Server stand-in.
    /// </summary>
    [Collection("Commands")]
    public class PriceCalculatorTests
    {
        public PriceCalculatorTests() => Databases.PresentationCoreStandIn.Install();

        [Fact]
        public void Calculate_AddsMarginsHandlingAndVat_AndLiftsToTheBasepaintMinimumPrice()
        {
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            // ServicesModule is registered on top of the composition root for the price services.
            builder.RegisterModule(new ServicesModule());
            using (var container = builder.Build())
            {
                // Hands the built container to CompositionRoot, as the program's start does,
                // before anything is resolved.
                CompositionRoot.InitializeIoC(container);
                void Prices(double basepaintMinPrice, string vat = "21")
                {
                    using (var c = container.Resolve<IContextFactory<MainDbContext>>().Create())
                    {
                        // All existing rows of the three tables are removed and saved first, so
                        // each scenario sees only the rows added next.
                        c.CfgPriceSettings.RemoveRange(c.CfgPriceSettings);
                        c.BasepaintsPrice.RemoveRange(c.BasepaintsPrice);
                        c.ColorantsPrice.RemoveRange(c.ColorantsPrice);
                        c.SaveChanges();
                        // Fills the columns every settings row carries; only the name and value
                        // differ.
                        CfgPriceSetting Setting(string name, string value) => new CfgPriceSetting { OptionName = name, CurrentValue = value, InputData = "", InputType = "Text", DataType = "String", UserLevel = 5, Valid = true };
                        c.CfgPriceSettings.AddRange(new[]
                        {
                            Setting(Settings.PRICEOPTIONBONUS, "0"), Setting(Settings.PRICEOPTIONDISCOUNT, "10"), Setting(Settings.PRICEOPTIONVAT, vat),
                            Setting(Settings.PRICEOPTIONHANDLINGCOST, "1"), Setting(Settings.PRICEOPTIONFINANCIALCHARGES, "0"), Setting(Settings.PRICEOPTIONPURCHASEFREIGHT, "0"),
                            Setting(Settings.PRICEOPTIONUSEPRODUCTMARGINS, "false"), Setting(Settings.PRICEOPTIONPRICEGROUP, "None"), Setting(Settings.PRICEOPTIONUSEBRANDPRICEGROUPS, "false"),
                            Setting(Settings.PRICEOPTIONBASEPAINTMARGIN, "20"), Setting(Settings.PRICEOPTIONCOLORANTMARGIN, "50")
                        });
                        // The keys match the job below (brand, product, base paint and can size
                        // 1), and a tax of zero keeps tax out of the sums.
                        c.BasepaintsPrice.Add(new BasepaintsPrice { BrandId = 1, ProductId = 1, BasepaintId = 1, CansizeId = 1, BasepaintCost = 10, BasepaintTax = 0, BasepaintMinPrice = basepaintMinPrice });
                        // Product margins are off in the settings, so the expected numbers use the
                        // colorant margin of 50 from the settings, not this row's 0.
                        c.ColorantsPrice.Add(new ColorantsPrice { ColorantId = 1, Cost = 20, Tax = 0, Margin = 0 });
                        c.SaveChanges();
                    }
                }

                var litre = new Brand.Unit { IsVolume = true, ConversionFactor = 1 };
                // The colorant has no shot size of its own, so its 10 shots are read with the
                // product's shot size: 10 × 1 × 0.001 = 0.01 litre, the volume checked below.
                var job = new HistoryUdcpDispenseJob
                {
                    Brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 1 } },
                    Product = new Brand.Product { ProductId = 1, TintingSystem = new Brand.TintingSystem { Shotsize = new Brand.Shotsize { Amount = 1, Unit = new Brand.Unit { IsVolume = true, ConversionFactor = 0.001 } } } },
                    ProductBasepaint = new Brand.ProductBasepaint { ProductBasepaintId = 1, BasepaintPercentage = 95 },
                    Cansize = new Brand.Cansize { CansizeId = 1, Contents = 1, Unit = litre },
                    NrOfCans = 1,
                    Colorants = new List<DispenseColorant> { new DispenseColorant(1, "RO", 10, false, 1, null, (Brand.Shotsize)null, null) }
                };

                // Base paint 10 less 10 % discount plus 20 % margin; 10 ml colorant at 20 a litre less discount plus 50 %; handling 1; VAT 21 %.
                Prices(0);
                var invoice = container.Resolve<IPriceCalculator>().Calculate(job);
                // 10 less 10 % discount = 9, plus 20 % margin = 10.8.
                Assert.Equal(10.8, invoice.BasePaintPrice, 3);
                // 0.01 l × 20 = 0.2, less 10 % = 0.18 cost, plus 50 % = 0.27 price.
                Assert.Equal(0.18, invoice.TotalColorantCost, 3);
                Assert.Equal(0.27, invoice.TotalColorantsPrice, 3);
                // (10.8 + 0.27 + 1) × 0.21 = 12.07 × 0.21 = 2.5347 VAT, and 12.07 + 2.5347 =
                // 14.6047 in total.
                Assert.Equal(2.535, invoice.VatTotal, 3);
                Assert.Equal(14.605, invoice.TotalPrice, 3);
                Assert.Equal(0.01, invoice.TotalColorantVolume, 6);

                // Below the base paint's minimum price, base paint and colorants are lifted to it.
                Prices(20);
                // Base paint and colorants are lifted to 20, plus handling of 1 gives 21, and 21 ×
                // 1.21 = 25.41.
                Assert.Equal(25.41, container.Resolve<IPriceCalculator>().Calculate(job).TotalPrice, 3);

                // Without VAT the handling cost is still added: 10.8 + 0.27 + 1.
                Prices(0, "0");
                Assert.Equal(12.07, container.Resolve<IPriceCalculator>().Calculate(job).TotalPrice, 3);
            }
        }
    }
}
