using System.Data.Entity.Infrastructure;
using System.Runtime.Remoting.Messaging;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.Shared
{
    /// <summary>
    /// Resiliency Db configuration configures the resilency strategy.
    /// </summary>
    /// <remarks>
    /// https://msdn.microsoft.com/en-us/data/dn307226.aspx
    /// </remarks>
    public class ResiliencyDbConfiguration : System.Data.Entity.DbConfiguration
    {
        private const string SuspendExecutionStrategyKey = "SuspendExecutionStrategy";
        private const string ProviderInvariantName = "System.Data.SqlClient";

        /// <summary>
        /// Gets or sets a value indicating whether the execution strategy is suspended.
        /// </summary>
        public static bool SuspendExecutionStrategy
        {
            get
            {
                // An unset key reads as null, so retries stay on by default.
                return CallContext.LogicalGetData(SuspendExecutionStrategyKey) is bool value && value;
            }

            set
            {
                // Stored in the logical call context, so it flows only into this caller's async
                // continuations.
                CallContext.LogicalSetData(SuspendExecutionStrategyKey, value);
            }
        }

        /// <inheritdoc />
        public ResiliencyDbConfiguration()
        {
            // EF calls this factory per operation, so the flag is read at that moment; the default
            // strategy never retries.
            this.SetExecutionStrategy(ProviderInvariantName, () => { return SuspendExecutionStrategy ? (IDbExecutionStrategy)new DefaultExecutionStrategy() : new ResiliencyExecutionStrategy(); });
        }
    }
}
