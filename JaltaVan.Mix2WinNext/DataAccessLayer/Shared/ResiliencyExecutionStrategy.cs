/*
 * Decides which SQL Server failures Entity Framework retries: a SqlException qualifies when any of
 * its errors carries a number defined in ResiliencyExecutionStrategyRetryError, and each
 * SqlException is logged with its numbers and the decision. Other exception types are never
 * retried. The base class runs up to five retries, with delays capped at thirty seconds.
 */
using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.Shared
{
    /// <summary>
    /// The execution strategy for resiliency.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ResiliencyExecutionStrategy : DbExecutionStrategy
    {
        private const int MaxDelayBetweenRetriesInSec = 30;
        private const int NumberOfRetries = 5;

        /// <summary>
        /// Initializes a new instance of the ResiliencyExecutionStrategy class.
        /// </summary>
        public ResiliencyExecutionStrategy()
            : base(NumberOfRetries, TimeSpan.FromSeconds(MaxDelayBetweenRetriesInSec))
        {
        }

        /// <inheritdoc />
        protected override bool ShouldRetryOn(Exception ex)
        {
            bool retry = false;

            // Generic by I/O issue
            if (ex is SqlException sqlException)
            {
                // Enum.IsDefined matches exact values, so one listed number among several errors
                // is enough to retry.
                retry = sqlException.Errors.OfType<SqlError>().Any(x => Enum.IsDefined(typeof(ResiliencyExecutionStrategyRetryError), x.Number));
                this.LogSqlExceptionError(sqlException, retry);
            }

            return retry;
        }

        private void LogSqlExceptionError(SqlException sqlException, bool retry)
        {
            // Without an initialized IoC container the error goes unlogged, but the retry decision
            // stands.
            if (IoC.IsInitialized)
            {
                // Every error number is listed, not only the retryable ones, giving text such as
                // "4060, 0".
                var retrySqlErrorNumbers = string.Join(", ", sqlException.Errors.OfType<SqlError>().Select(x => x.Number).ToArray());
                var cabinetLogger = IoC.Get<ILogger>();
                cabinetLogger.Log(LogLevel.Error, $"ResiliencyExecutionStrategy error number(s) found: {retrySqlErrorNumbers} (retry={retry}). Error message: {sqlException.Message}", LogCategory.Database.ToString());
            }
        }
    }
}
