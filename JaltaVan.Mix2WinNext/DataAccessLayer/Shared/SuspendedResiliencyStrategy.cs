using System;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.Shared
{
    /// <summary>
    /// Used for long scripts and sessions, after execution of this script, is the DB strategy info restored.
    /// </summary>
    public class SuspendedResiliencyStrategy : IDisposable
    {
        /// <summary>
        /// Suspends the use of resiliency strategy
        /// </summary>
        public SuspendedResiliencyStrategy()
        {
            ResiliencyDbConfiguration.SuspendExecutionStrategy = true;
        }

        /// <summary>
        /// Restores the use of resiliency strategy.
        /// </summary>
        public void Dispose()
        {
            // Resets to false instead of the prior value, so ending a nested scope re-enables
            // retries for the outer one.
            ResiliencyDbConfiguration.SuspendExecutionStrategy = false;
        }
    }
}
