/*
 * Works against the shared services fixture. It adds a valid brand to CfgBrands and expects
 * IBrandOutputService to list it among the allowed brands. An export file whose name matches no
 * brand should give UpdateError and leave no update in progress. A file named after the brand
 * should start an import that is recorded in RunningBrandOutputOperations and then fails while
 * dropping a database on SQL Server.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Xunit;

    /// <summary>
    /// Brand output import through BrandOutputService: the allowed brands and the import as far as SQL Server.
    /// </summary>
    [Collection("Services")]
    public class BrandOutputTests
    {
        private readonly ServicesFixture fixture;

        public BrandOutputTests(ServicesFixture fixture) => this.fixture = fixture;

        [Fact]
        public void BrandOutput_ImportsOnlyAllowedBrands_AsFarAsSqlServer()
        {
            // A random suffix keeps the brand unique in the shared main database. The same name is
            // also used as the database name and as the export file name.
            var name = "Mix2WinNextBrand" + new Random().Next(1000, 9999);
            using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // The id is random from 1000 upward so it does not collide with brands other tests
                // have added.
                context.CfgBrands.Add(new CfgBrand { BrandId = new Random().Next(1000, int.MaxValue), BrandName = name, DatabaseName = name, BrandValid = true, UserLevel = 1 });
                context.SaveChanges();
            }

            // New databases are disallowed, so the import is expected to accept only names of
            // configured brands.
            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALALLOWNEWDATABASES, "false");
            var brandOutput = this.fixture.Resolve<IBrandOutputService>();
            Assert.Contains(name, brandOutput.GetAllowedBrands());

            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // No file is written to the folder. A name that matches no brand is expected to return
            // UpdateError.
            Assert.Equal(BrandUpdateResults.UpdateError, brandOutput.ProcessExport(Path.Combine(folder, "Mix2WinNextOther.bo"), false));
            Assert.False(brandOutput.AnyBrandUpdateInProgress());

            // The import is recorded as running, then its temporary database is dropped on SQL Server (host-bound).
            var error = Assert.ThrowsAny<Exception>(() => brandOutput.ProcessExport(Path.Combine(folder, name + ".bo"), false));
            // The frame in the stack trace shows that the import got past the brand lookup before
            // it failed.
            Assert.Contains("DatabaseHelper.DropDatabase", error.StackTrace);
            using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                // After the failure, the operation row stays behind with ReadyToBeApplied false.
                Assert.Single(context.RunningBrandOutputOperations, o => o.Mix2WinBrandName == name && !o.ReadyToBeApplied);
            }
        }
    }
}
