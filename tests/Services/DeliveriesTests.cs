/*
 * Runs the delivery, customer, customer-clean and unique colour number services against the shared
 * fixture. The constructor sets every price option to zero or off, seeds a dispenser and sets an
 * ERP export path. It also makes sure colorant 901 costs 2 and that the user database has a litre
 * unit. RegisterAsync builds and registers one own-colour dispense job, and NewCustomer creates a
 * customer and reads it back. The tests search, redate and export deliveries, run the customer
 * clean under both consent settings, and draw unique colour numbers.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using CfgBrand = JaltaVan.Mix2WinNext.Entities.Main.CfgBrand;
    using CfgDispenser = JaltaVan.Mix2WinNext.Entities.Main.CfgDispenser;
    using CfgDispenserOption = JaltaVan.Mix2WinNext.Entities.Main.CfgDispenserOption;
    using ColorantsPrice = JaltaVan.Mix2WinNext.Entities.Main.ColorantsPrice;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
    using JaltaVan.Mix2WinNext.Services.Contracts.History;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;
    using Xunit;

    /// <summary>
    /// Deliveries of dispensed jobs in the user database, the customer clean and unique colour numbers.
    /// </summary>
    [Collection("Services")]
    public class DeliveriesTests
    {
        private readonly ServicesFixture fixture;

        /// <summary>
        /// xUnit creates a new instance for each test, so these settings and rows are reapplied
        /// before every test.
        /// </summary>
        public DeliveriesTests(ServicesFixture fixture)
        {
            this.fixture = fixture;
            // With bonus, discount, VAT, extra costs and margins at zero, a colorant price is just
            // its amount times its cost. The price check in the first test relies on this.
            fixture.SetSettings(
                c => c.CfgPriceSettings,
                Settings.PRICEOPTIONBONUS, "0", Settings.PRICEOPTIONDISCOUNT, "0", Settings.PRICEOPTIONVAT, "0", Settings.PRICEOPTIONHANDLINGCOST, "0",
                Settings.PRICEOPTIONFINANCIALCHARGES, "0", Settings.PRICEOPTIONPURCHASEFREIGHT, "0", Settings.PRICEOPTIONUSEPRODUCTMARGINS, "false",
                Settings.PRICEOPTIONPRICEGROUP, "None", Settings.PRICEOPTIONUSEBRANDPRICEGROUPS, "false", Settings.PRICEOPTIONBASEPAINTMARGIN, "0",
                Settings.PRICEOPTIONCOLORANTMARGIN, "0", Settings.PRICEOPTIONCURRENCYSYMBOL, "EUR");
            fixture.SeedDispenser();
            fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALERPEXPORTPATH, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "no ERP export"));
            using (var context = fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // The row is checked by id, so repeated constructor runs add it only once.
                if (!context.ColorantsPrice.Any(p => p.ColorantId == 901))
                {
                    context.ColorantsPrice.Add(new ColorantsPrice { ColorantId = 901, Cost = 2 }); // the main database is shared: other tests clear colorant prices
                }

                context.SaveChanges();
            }

            using (var context = fixture.Resolve<IContextFactory<UserDbContext>>().Create())
            {
                // The unit is added only when id 1 is missing, because the row persists across
                // tests in the user database.
                if (!context.Units.Any(u => u.UnitId == 1))
                {
                    context.Units.Add(Litre); // as the brand sync copies it from the brand database
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns a new Unit on each access. The constructor stores one copy, and RegisterAsync
        /// uses another for both the shotsize and the can size.
        /// </summary>
        private static Unit Litre => new Unit { UnitId = 1, Name = "l", ShortName = "l", IsVolume = true, ConversionFactor = 1 };

        /// <summary>
        /// The job is one can in the own-colours brand with three shots of colorant 901. Callers
        /// read job.DeliveryId afterwards, which the service fills in on registration.
        /// </summary>
        private async Task<HistoryUdcpDispenseJob> RegisterAsync(Customer customer, DateTime? date = null)
        {
            var unit = Litre;
            // With a null customer, the order reference is just "R".
            var job = new HistoryUdcpDispenseJob
            {
                Brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 0, BrandName = "Own colours", DatabaseName = "Mix2WinNextUser" }, Brand = new Brand { BrandId = 1 } },
                Product = new Product { ProductId = 3, Name = "Wall", TintingSystemId = 1, TintingSystem = new TintingSystem { TintingSystemId = 1, Shotsize = new Shotsize { Amount = 1, Unit = unit } } },
                ProductBasepaint = new ProductBasepaint { ProductBasepaintId = 5, Name = "Base A", BasepaintPercentage = 95 },
                Cansize = new Cansize { Contents = 1, UnitId = 1, Unit = unit }, Customer = customer, ActuallyDispensedCans = 1,
                OrderReference = "R" + customer?.CustomerId, ColorName = "Sky", Colorants = { new DispenseColorant { ColorantId = 901, Name = "RO", Shots = 3 } }
            };
            // The date overload is used only when a date is passed; otherwise the service's own
            // default date applies.
            if (date.HasValue)
            {
                await this.fixture.Resolve<IDeliveryService>().RegisterDeliveryAsync(job, date);
            }
            else
            {
                await this.fixture.Resolve<IDeliveryService>().RegisterDeliveryAsync(job);
            }

            return job;
        }

        private Customer NewCustomer(string tag)
        {
            var customers = this.fixture.Resolve<ICustomersService>();
            customers.Create(new Customer { Name = tag, Active = true, Email = tag + "@localhost" });
            // Reading the customer back by its unique name gives the object the id the database
            // assigned.
            return customers.GetCustomerByName(tag);
        }

        [Fact]
        public async Task Deliveries_AreRegisteredWithPricesDatedAndFound()
        {
            var customer = this.NewCustomer(Guid.NewGuid().ToString("N"));
            var job = await this.RegisterAsync(customer);
            var deliveries = this.fixture.Resolve<IDeliveryService>();

            // The search is by this delivery's id; Single() asserts exactly one match.
            var found = (await deliveries.SearchAsync(new FindOrderDeliveriesQuery(job.DeliveryId, FindOrderDeliveriesQuery.MaximumNumberOfRecords))).Single();
            Assert.Equal(customer.CustomerId, found.CustomerId);
            Assert.Equal(new[] { "Wall", "Base A", "EUR" }, new[] { found.Delivery.ProductName, found.Delivery.BasepaintName, found.Delivery.CurrencySymbol });
            Assert.Equal(6, found.Delivery.DeliveredColorants.Single().ColorantPrice); // 3 shots of 1 l at 2 a litre

            Assert.True(await deliveries.SetDeliveryDateAsync(job.DeliveryId, new DateTime(2020, 5, 4)));
            // An id of -1 matches no delivery, so the date update reports false.
            Assert.False(await deliveries.SetDeliveryDateAsync(-1, DateTime.Now));
            found = (await deliveries.SearchAsync(new FindOrderDeliveriesQuery(job.DeliveryId, FindOrderDeliveriesQuery.MaximumNumberOfRecords))).Single();
            Assert.Equal(new DateTime(2020, 5, 4), found.Delivery.DeliveryDate);
            // The Sale element is picked by DeliveryId, because other tests add deliveries to the
            // same user database.
            var sale = XElement.Parse(await deliveries.GetSalesDataAsXmlAsync()).Elements("Sale").Single(e => (int)e.Attribute("DeliveryId") == job.DeliveryId);
            Assert.Equal(new[] { "2020-05-04T00:00:00", "Wall", "1" }, new[] { (string)sale.Attribute("Date"), (string)sale.Attribute("Product"), (string)sale.Attribute("NumberOfCans") });
        }

        [Fact]
        public async Task Delivery_WithoutCustomer_IsStoredAndGetsItsId()
        {
            // A delivery without a customer is still stored, and the job receives its id.
            var job = await this.RegisterAsync(null);
            Assert.NotEqual(0, job.DeliveryId);
            using (var context = this.fixture.Resolve<IContextFactory<UserDbContext>>().Create())
            {
                Assert.Equal("Sky", context.Deliveries.AsNoTracking().Single(d => d.DeliveryId == job.DeliveryId).ColorName);
            }
        }

        [Fact]
        public async Task CustomerClean_EmptiesIdleCustomers_OnlyWhenConsentIsRequired()
        {
            var idle = this.NewCustomer(Guid.NewGuid().ToString("N"));
            var recent = this.NewCustomer(Guid.NewGuid().ToString("N"));
            // Only the recent customer gets a delivery, dated now; the idle one has none.
            await this.RegisterAsync(recent, DateTime.Now);
            // The expiration period is two years, and consent is switched off for the first run.
            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALGDPRCONSENTREQUIRED, "false", Settings.GENERALGDPRCUSTOMEREXPIRATIONPERIODYEARS, "2");

            Customer Read(Customer c)
            {
                using (var context = this.fixture.Resolve<IContextFactory<UserDbContext>>().Create())
                {
                    return context.Customers.AsNoTracking().Single(x => x.CustomerId == c.CustomerId);
                }
            }

            // The clean runs in the background after Initialize, hence the waits before the
            // checks.
            using (var clean = this.fixture.Resolve<ICustomerCleanService>())
            {
                clean.Initialize(TimeSpan.Zero);
                // After one second with consent not required, the idle customer must still be
                // active.
                Thread.Sleep(1000);
                Assert.True(Read(idle).Active);
            }

            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALGDPRCONSENTREQUIRED, "true");
            using (var clean = this.fixture.Resolve<ICustomerCleanService>())
            {
                clean.Initialize(TimeSpan.Zero);
                // Polls every 100 ms for at most 50 rounds, about five seconds, stopping as soon
                // as the idle customer is no longer active.
                for (var i = 0; i < 50 && Read(idle).Active; i++)
                {
                    Thread.Sleep(100);
                }
            }

            Assert.False(Read(idle).Active);
            // The clean also empties the name, not just the active flag. The customer with a fresh
            // delivery stays active.
            Assert.Null(Read(idle).Name);
            Assert.True(Read(recent).Active);
        }

        [Fact]
        public async Task UniqueColorNumbers_CarryThePrefix_AndBelongToTheirGuid()
        {
            // Sets the prefix that each generated colour number is expected to start with.
            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.ColorNumberPrefix, "SHOP-");
            var factory = this.fixture.Resolve<IUniqueColorPropertiesFactory>();
            var first = await factory.CreateAsync();
            var second = await factory.CreateAsync();

            Assert.StartsWith("SHOP-", first.ColorNumber1);
            Assert.NotEqual(first.ColorNumber1, second.ColorNumber1);
            Assert.True(factory.ContainsUniqueColorProperties(first));
            // This object pairs the Guid of the second number (kept in its Comment) with the first
            // number, and it is not recognised. A colour number counts only together with its own
            // Guid.
            Assert.False(factory.ContainsUniqueColorProperties(new JaltaVan.Mix2WinNext.Services.Implementations.UniqueColorProperties(new GuidPassword(Guid.Parse(second.Comment), first.ColorNumber1))));
        }
    }
}
