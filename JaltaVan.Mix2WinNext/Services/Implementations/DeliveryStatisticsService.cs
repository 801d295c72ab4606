/*
 * Exposes four kinds of delivery usage statistics, for colorants, products, colors and color
 * collections. Each method passes the caller's query unchanged to its injected query handler and
 * returns that handler's result synchronously. The class keeps no state beyond the four handlers,
 * so all filtering and aggregation depend on the query object and its handler.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public class DeliveryStatisticsService : IDeliveryStatisticsService
    {
        /// <summary>
        /// Each of the four handler fields serves exactly one public method below.
        /// </summary>
        private readonly IQueryHandler<FindColorantUsageQuery, ColorantUsageStatistics> _getColorantUsageHandler;
        private readonly IQueryHandler<FindProductUsageQuery, ProductUsageStatistics> _getProductUsageHandler;
        private readonly IQueryHandler<FindColorUsageQuery, ColorUsageStatistics> _getColorUsageHandler;
        private readonly IQueryHandler<FindColorCollectionUsageQuery, ColorCollectionUsageStatistics> _getColorCollectionUsageHandler;

        public DeliveryStatisticsService(
            IQueryHandler<FindColorantUsageQuery, ColorantUsageStatistics> getColorantUsageHandler,
            IQueryHandler<FindProductUsageQuery, ProductUsageStatistics> getProductUsageHandler,
            IQueryHandler<FindColorUsageQuery, ColorUsageStatistics> getColorUsageHandler,
            IQueryHandler<FindColorCollectionUsageQuery, ColorCollectionUsageStatistics> getColorCollectionUsageHandler)
        {
            _getColorantUsageHandler = getColorantUsageHandler;
            _getProductUsageHandler = getProductUsageHandler;
            _getColorUsageHandler = getColorUsageHandler;
            _getColorCollectionUsageHandler = getColorCollectionUsageHandler;
        }

        public ColorantUsageStatistics GetColorantUsage(FindColorantUsageQuery query)
        {
            // No validation or caching happens here; the query goes straight to the handler as
            // given.
            return this._getColorantUsageHandler.Handle(query);
        }

        public ProductUsageStatistics GetProductUsage(FindProductUsageQuery query)
        {
            return this._getProductUsageHandler.Handle(query);
        }

        public ColorUsageStatistics GetColorUsage(FindColorUsageQuery query)
        {
            return this._getColorUsageHandler.Handle(query);
        }

        public ColorCollectionUsageStatistics GetColorCollectionUsage(FindColorCollectionUsageQuery query)
        {
            return this._getColorCollectionUsageHandler.Handle(query);
        }
    }
}
