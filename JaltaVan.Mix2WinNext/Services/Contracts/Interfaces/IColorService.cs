/*
 * Async color search contract that extends IColorProvider. It searches by brand, by own colors, by
 * color sample, and by how often or how recently colors were dispensed.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public interface IColorService : IColorProvider
    {
        Task<IList<FoundColor>> FindColorsForBrandAsync(FindColorsQuery query);

        Task<IList<FoundColor>> FindOwnColorsAsync(FindOwnColorsQuery query);

        /// <summary>
        /// The only search here that returns flattened collection colors instead of FoundColor.
        /// </summary>
        Task<IList<FlattenedColorCollectionColor>> FindColorsByColorSampleAsync(FindColorsByColorSampleQuery query);

        Task<IList<FoundColor>> FindMostDispensedColorsAsync(FindMostDispensedColorsQuery query);

        Task<IList<FoundColor>> FindMostRecentDispensedColorsAsync(FindMostRecentDispensedColorsQuery query);
    }
}
