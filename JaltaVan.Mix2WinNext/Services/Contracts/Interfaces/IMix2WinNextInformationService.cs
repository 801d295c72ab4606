/*
 * Read-only installation info: the customer color count; release, build, data, SQL and price
 * versions; active brand databases; configured devices; and key dates.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using CSharpFunctionalExtensions;

    public interface IMix2WinNextInformationService
    {
        Task<int> GetNumberOfCustomerColorsAsync();

        string GetReleaseVersion();

        /// <summary>
        /// The release version is a string, while the build version is a System.Version, so builds
        /// compare through Version and not as text.
        /// </summary>
        Version GetBuildVersion();

        Task<VersionInfo> GetDataVersionAsync();

        Task<string> GetSqlVersionAsync();

        Task<PriceVersion> GetPriceVersionAsync();

        Task<IList<Mix2WinBrand>> GetActiveBrandDatabasesAsync();

        Task<CfgDispenser> GetConfiguredDispenserAsync();

        Task<List<CfgSpectro>> GetConfiguredSpectrosAsync();

        /// <summary>
        /// These dates are nullable, so an absent expiry date or morning clean date comes back as
        /// null.
        /// </summary>
        Task<DateTime?> GetExpiryDateAsync();

        Task<DateTime?> GetLastMorningCleanDateAsync();

        /// <summary>
        /// Gets the marketing version, for example “2.2.5.4”.
        /// </summary>
        /// <returns>The marketing version.</returns>
        Task<Maybe<string>> GetMarketingVersionAsync();
    }
}
