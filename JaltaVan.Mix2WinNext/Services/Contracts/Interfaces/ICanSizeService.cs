/*
 * Can size lookups: one by id, and three GetCanSizes overloads whose query type selects the shape
 * of the result.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Basepaints;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Cansizes;

    public interface ICanSizeService
    {
        Cansize GetCansizeById(FindCansizeByIdQuery query);
        IList<ProductBasepaintCansize> GetCanSizes(FindCansizesQuery query);
        IList<ProductBasepaintCansize> GetCanSizes(FindOwnColorsCansizesQuery query);
        /// <summary>
        /// Returns can sizes paired with base paints, while the two overloads above return product
        /// base paint can sizes.
        /// </summary>
        IList<CansizeWithBasePaints> GetCanSizes(FindCansizesWithBasepaintsQuery query);
    }
}
