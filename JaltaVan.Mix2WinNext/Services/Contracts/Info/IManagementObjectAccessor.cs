/*
 * Gives read access to named properties, each returned as an untyped object for callers to cast.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Info
{
    public interface IManagementObjectAccessor
    {
        object GetPropertyValue(string propertyName);
    }
}
