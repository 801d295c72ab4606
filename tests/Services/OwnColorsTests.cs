namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;
    using Xunit;
    using CfgBrand = JaltaVan.Mix2WinNext.Entities.Main.CfgBrand;

    /// <summary>
    /// The brand sync into the user database (own colours), inside one user database transaction.
    /// </summary>
    [Collection("Services")]
    public class OwnColorsTests
    {
        private readonly ServicesFixture fixture;

        public OwnColorsTests(ServicesFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for every test, so this runs before each one; it only
            // adds a dispenser when the main database has none.
            fixture.SeedDispenser();
        }

        [Fact]
        public async Task BrandSync_CopiesInOneTransaction_AndKeepsNothingWhenItFails()
        {
            // A random id from 1000 up, so the absence check below is unlikely to meet a unit left
            // by another run.
            var unitId = new Random().Next(1000, int.MaxValue);
            using (var brandDb = this.fixture.Resolve<IContextFactory<BrandDbContext>>().Create("Mix2WinNextBrandSync"))
            {
                brandDb.Units.Add(new Unit { UnitId = unitId, Name = "US fl oz", ShortName = "oz", IsVolume = true, ConversionFactor = 0.0296 });
                brandDb.SaveChanges();
            }

            var brand = new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 5, BrandName = "Brand", DatabaseName = "Mix2WinNextBrandSync" }, Brand = new Brand { BrandId = 5 } };
            var ownColors = this.fixture.Resolve<IOwnColorsService>();
            await ownColors.SyncAsync(new ExtendedBrand { MainBrand = new CfgBrand { BrandId = 0 } }); // the own colours brand: nothing to copy

            // The units are copied first; the shot sizes keep their ids through SET IDENTITY_INSERT, which is T-SQL
            // (SQL Server, host-bound): the sync stops there and the transaction takes the copied units back.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => ownColors.SyncAsync(brand));
            // The failure must come from the identity insert step, after the units were copied.
            Assert.Contains("IdentityInsertCommandHandler", error.StackTrace);
            using (var userDb = this.fixture.Resolve<IContextFactory<UserDbContext>>().Create())
            {
                // The unit copied before the failure is gone, so the transaction was rolled back.
                Assert.False(userDb.Units.Any(u => u.UnitId == unitId));
            }
        }
    }
}
