/*
 * Hands out the advertisement currently due, as an IAdvertisement.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Advertisements
{
    public interface IAdvertisementService
    {
        IAdvertisement GetCurrentAdvertisement();
    }
}
