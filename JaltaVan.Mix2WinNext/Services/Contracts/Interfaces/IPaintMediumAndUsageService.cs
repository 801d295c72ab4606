/*
 * Two query lookups that return concrete lists: paint mediums by a product specification query,
 * and paint uses by a usage query.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Products;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IPaintMediumAndUsageService
    {
        List<PaintMedium> FindPaintMediums(FindProductSpecificationQuery query);

        List<PaintUse> FindPaintUsage(FindPaintUsageQuery query);
    }
}
