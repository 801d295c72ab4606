/*
 * Stores and maintains own colors. It saves a dispensed entity with its save context, syncs a
 * brand, and manages customer color collection colors by id. SaveAsync reports its outcome as a
 * bool.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.OwnColors
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public interface IOwnColorsService
    {
        Task<bool> SaveAsync(DispenseEntity entity, SaveColorContext context);
        Task SyncAsync(ExtendedBrand brand);
        /// <summary>
        /// The can size is resolved within a brand and a tinting system, and the reflectance comes
        /// from a history dispense job.
        /// </summary>
        Cansize GetOrAddCansize(ExtendedBrand brand, TintingSystem tintingSystem, Cansize cansize);
        Reflectance GetOrAddReflectance(IHistoryUdcpDispenseJob job);
        /// <summary>
        /// Customer color collection colors are addressed by id for renaming, reassigning to
        /// another customer id, removing and fetching.
        /// </summary>
        Task UpdateColorCollectionColorNameAsync(int colorCollectionColorId, string newName);
        Task ReassignCustomerColorCollectionColorAsync(int colorCollectionColorId, int newCustomerId);
        Task RemoveCustomerColorCollectionColorAsync(int colorCollectionColorId);
        Task<CustomerColorCollectionColor> GetCustomerColorCollectionColorAsync(int colorCollectionColorId);
    }
}
