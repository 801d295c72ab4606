/*
 * Async contract for color collections. Brand collections and own collections share one method
 * name and are split by query type; customer color reads, export info and a preferred-state change
 * sit alongside them.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;

    public interface IColorCollectionService
    {
        Task<IList<BrandColorCollection>> GetColorCollectionsAsync(FindColorCollectionsQuery query);

        /// <summary>
        /// This overload is picked by its query type and returns own collections instead of brand
        /// ones, in the same BrandColorCollection result type.
        /// </summary>
        Task<IList<BrandColorCollection>> GetColorCollectionsAsync(FindOwnColorCollectionsQuery query);

        Task<CustomerColorCollectionColor> GetCustomerColorCollectionColorAsync(GetCustomerColorCollectionColorQuery query);

        Task<IList<GetCustomerColorCollectionExportInfo>> GetCustomerColorCollectionExportInfoAsync(
            GetCustomerColorCollectionExportInfoQuery query);
        
        /// <summary>
        /// Takes a command despite the parameter name and returns no data.
        /// </summary>
        Task ChangePreferredStateAsync(SetColorCollectionPreferredStateCommand query);
    }
}
