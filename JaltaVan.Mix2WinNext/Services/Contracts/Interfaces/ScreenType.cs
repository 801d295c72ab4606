/*
 * Identifies application screens for view state. None is not the first member, so the default
 * value 0 is SelectBrand, not None.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public enum ScreenType
    {
        SelectBrand,
        SelectColor,
        SelectColorCollection,
        SelectProduct,
        SelectBasePaint,
        SelectCanSize,
        SelectCustomer,
        DefaultBrand,
        SelectBrandAndProduct,
        Dispense,
        None,
        SelectDelivery,
        SelectBaseVolume,
        SelectColorants,
        FilterCustomer,
        SelectCanSizeAndBasePaint,
        SelectSpectroOptions
    }
}
