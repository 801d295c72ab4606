/*
 * Gives the main database's prices by passing each request to an injected query handler, one
 * handler per kind of price. Ids are wrapped in a query object. No caching or checking happens
 * here, so every call reaches its handler, and whatever the handler returns, even for an unknown
 * id, is passed back unchanged.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// The prices of the main database.
    /// </summary>
    public class PricesService : IPricesService
    {
        /// <summary>
        /// Handlers declared with only a result type take no query and return the whole list, as
        /// for colorant and price group prices.
        /// </summary>
        private readonly IQueryHandler<IList<ColorantsPrice>> _findColorantPricesQueryHandler;
        private readonly IQueryHandler<FindbasepaintPriceQuery, BasepaintsPrice> _findBasepaintPriceQueryHandler;
        private readonly IQueryHandler<FindBasepaintMarginsQuery, BasepaintsMargin> _findBasepaintMarginsQueryHandler;
        private readonly IQueryHandler<FindPriceGroupBrandPricesQuery, IList<PriceGroupsBrandPrice>> _findPriceGroupBrandPricesQueryHandler;
        private readonly IQueryHandler<IList<PriceGroupsPrice>> _findPriceGroupPricesQueryHandler;

        public PricesService(
            IQueryHandler<IList<ColorantsPrice>> findColorantPricesQueryHandler,
            IQueryHandler<FindbasepaintPriceQuery, BasepaintsPrice> findBasepaintPriceQueryHandler,
            IQueryHandler<FindBasepaintMarginsQuery, BasepaintsMargin> findBasepaintMarginsQueryHandler,
            IQueryHandler<FindPriceGroupBrandPricesQuery, IList<PriceGroupsBrandPrice>> findPriceGroupBrandPricesQueryHandler,
            IQueryHandler<IList<PriceGroupsPrice>> findPriceGroupPricesQueryHandler)
        {
            this._findColorantPricesQueryHandler = findColorantPricesQueryHandler;
            this._findBasepaintPriceQueryHandler = findBasepaintPriceQueryHandler;
            this._findBasepaintMarginsQueryHandler = findBasepaintMarginsQueryHandler;
            this._findPriceGroupBrandPricesQueryHandler = findPriceGroupBrandPricesQueryHandler;
            this._findPriceGroupPricesQueryHandler = findPriceGroupPricesQueryHandler;
        }

        public IList<ColorantsPrice> GetColorantPrices()
        {
            return this._findColorantPricesQueryHandler.Handle();
        }

        public BasepaintsPrice GetBasePaintPrice(int productId, int basepaintId, int cansizeId)
        {
            // The query keeps the order product, base paint, can size. Swapping two of these ints
            // still compiles but asks for a different price.
            return this._findBasepaintPriceQueryHandler.Handle(new FindbasepaintPriceQuery(productId, basepaintId, cansizeId));
        }

        public BasepaintsMargin GetBasePaintMargin(int productId, int basepaintId, int cansizeId)
        {
            // Takes the same three ids as GetBasePaintPrice but reads through the margins handler.
            return this._findBasepaintMarginsQueryHandler.Handle(new FindBasepaintMarginsQuery(productId, basepaintId, cansizeId));
        }

        public IList<PriceGroupsBrandPrice> GetPriceGroupsForBrand(int brandId)
        {
            // The brand id is the only filter passed to the handler.
            return this._findPriceGroupBrandPricesQueryHandler.Handle(new FindPriceGroupBrandPricesQuery(brandId));
        }

        public IList<PriceGroupsPrice> GetPriceGroups()
        {
            return this._findPriceGroupPricesQueryHandler.Handle();
        }
    }
}
