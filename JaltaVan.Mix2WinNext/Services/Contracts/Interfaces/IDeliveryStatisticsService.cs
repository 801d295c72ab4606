/*
 * Delivery usage statistics through four synchronous queries. Each takes its own query type and
 * returns a matching statistics model for colorants, products, colors or color collections.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;

    public interface IDeliveryStatisticsService
    {
        ColorantUsageStatistics GetColorantUsage(FindColorantUsageQuery query);

        ProductUsageStatistics GetProductUsage(FindProductUsageQuery query);

        ColorUsageStatistics GetColorUsage(FindColorUsageQuery query);

        ColorCollectionUsageStatistics GetColorCollectionUsage(FindColorCollectionUsageQuery query);
    }
}
