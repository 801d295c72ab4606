/*
 * Contract for brand lookups and settings. Brands come back as ExtendedBrand and can be found by
 * database name, by main and brand id, or by a local id.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public interface IBrandsService
    {
        /// <summary>
        /// Returns valid brands only by default; pass false to lift that filter.
        /// </summary>
        IList<ExtendedBrand> GetBrands(bool onlyValidBrands = true);

        ExtendedBrand GetBrandById(string databaseName, int brandId);

        ExtendedBrand GetBrandById(int mainBrandId, int brandId);

        /// <summary>
        /// Three overloads: a database name or a main brand id scopes brandId, while a single int
        /// is a local brand id.
        /// </summary>
        ExtendedBrand GetBrandById(int localBrandId);

        IList<ExtendedBrand> GetBrandsByDatabaseName(string databaseName);

        IList<JaltaVan.Mix2WinNext.Database.Brand.Entities.Language> GetUniqueLanguages();

        void SaveBrandSettings(IList<CfgBrand> brands);

        IList<TintingSystemColorant> GetBrandTintingSystemColorants(FindBrandTintingSystemColorantsQuery query);
    }
}
