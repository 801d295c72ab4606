/*
 * Wraps a System.Management ManagementObject behind IManagementObjectAccessor, so callers can read
 * WMI properties through the interface instead of the concrete type.
 */
namespace JaltaVan.Mix2WinNext.Services.Info
{
    using System.Management;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;

    internal class ManagementObjectAccessor : IManagementObjectAccessor
    {
        private readonly ManagementObject _managementObject;

        public ManagementObjectAccessor(ManagementObject managementObject)
        {
            managementObject.ThrowArgumentNullIfNull(nameof(managementObject));

            _managementObject = managementObject;
        }

        public object GetPropertyValue(string propertyName)
        {
            // The property name and the returned value pass through
            // ManagementObject.GetPropertyValue unchanged.
            return _managementObject.GetPropertyValue(propertyName);
        }
    }
}
