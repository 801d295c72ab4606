/*
 * Query for running brand output operations with three optional criteria: readiness to be applied,
 * replacement in progress and Mix2Win brand name.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the running brand output operations.
    /// </summary>
    public class FindRunningBrandOutputOperationsQuery : IQuery<IList<RunningBrandOutputOperation>>
    {
        /// <summary>
        /// Every parameter defaults to null, so new FindRunningBrandOutputOperationsQuery() sets
        /// none of the criteria.
        /// </summary>
        public FindRunningBrandOutputOperationsQuery(bool? readyToBeApplied = null, bool? replacingInProgress = null, string mix2WinBrandName = null)
        {
            this.ReadyToBeApplied = readyToBeApplied;
            this.ReplacingInProgress = replacingInProgress;
            this.Mix2WinBrandName = mix2WinBrandName;
        }

        public bool? ReadyToBeApplied { get; }

        public bool? ReplacingInProgress { get; }

        public string Mix2WinBrandName { get; }
    }
}
