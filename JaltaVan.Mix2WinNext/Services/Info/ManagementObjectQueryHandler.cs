namespace JaltaVan.Mix2WinNext.Services.Info
{
    using System.Collections.Generic;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;

    /// <summary>
    /// Handles executing queries against the management object.
    /// </summary>
    public class ManagementObjectQueryHandler : Contracts.Info.IManagementObjectQueryHandler
    {
        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>List of accessor results.</returns>
        public IEnumerable<IManagementObjectAccessor> ExecuteQuery(string query)
        {
            // As an iterator, this runs nothing until enumeration starts. The searcher stays open
            // until enumeration finishes or the enumerator is disposed, and each new enumeration
            // runs the query again.
            using (var searcher = new System.Management.ManagementObjectSearcher(query))
            {
                var result = searcher.Get().Cast<System.Management.ManagementObject>();

                foreach (var management in result)
                {
                    yield return new ManagementObjectAccessor(management);
                }
            }
        }
    }
}
