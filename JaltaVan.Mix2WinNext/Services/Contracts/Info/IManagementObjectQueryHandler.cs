/*
 * Runs a query string and yields one property accessor per result object.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Info
{
    using System.Collections.Generic;

    public interface IManagementObjectQueryHandler
    {
        IEnumerable<IManagementObjectAccessor> ExecuteQuery(string query);
    }
}
