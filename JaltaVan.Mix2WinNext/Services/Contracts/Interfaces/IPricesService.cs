/*
 * Price lookups: colorant prices and price groups come back as lists, and base paint price or
 * margin is read for one product, base paint and can size id triple.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IPricesService
    {
        IList<ColorantsPrice> GetColorantPrices();
        BasepaintsPrice GetBasePaintPrice(int productId, int basepaintId, int cansizeId);
        BasepaintsMargin GetBasePaintMargin(int productId, int basepaintId, int cansizeId);
        /// <summary>
        /// Price groups scoped to one brand id, unlike GetPriceGroups below.
        /// </summary>
        IList<PriceGroupsBrandPrice> GetPriceGroupsForBrand(int brandId);
        IList<PriceGroupsPrice> GetPriceGroups();

    }
}
