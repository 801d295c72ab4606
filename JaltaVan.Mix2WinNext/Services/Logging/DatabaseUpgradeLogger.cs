/*
 * Adapts DbUp's IUpgradeLog to the application's ILogger. Every call formats its message with the
 * invariant culture and logs it under the Db category, at a level chosen by the calling method.
 * Trace and debug output both map to Debug.
 */
namespace JaltaVan.Mix2WinNext.Services.Logging
{
    using System;
    using System.Globalization;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;

    using DbUp.Engine.Output;

    /// <summary>
    /// Database upgrade logger based on the Mix2WinNext logger.
    /// </summary>
    public class DatabaseUpgradeLogger : IUpgradeLog
    {
        private readonly ILogger _logger;

        public DatabaseUpgradeLogger(ILogger logger)
        {
            _logger = logger;
        }

        public void LogInformation(string format, params object[] args)
        {
            this.LogUpgradeOutput(LogLevel.Info, format, args);
        }

        public void LogError(string format, params object[] args)
        {
            this.LogUpgradeOutput(LogLevel.Error, format, args);
        }

        public void LogWarning(string format, params object[] args)
        {
            this.LogUpgradeOutput(LogLevel.Warning, format, args);
        }

        public void LogTrace(string format, params object[] args) => this.LogUpgradeOutput(LogLevel.Debug, format, args);

        public void LogDebug(string format, params object[] args) => this.LogUpgradeOutput(LogLevel.Debug, format, args);

        /// <summary>
        /// The exception goes into a second log entry after the formatted message rather than being
        /// folded into it.
        /// </summary>
        public void LogError(Exception ex, string format, params object[] args)
        {
            this.LogUpgradeOutput(LogLevel.Error, format, args);
            _logger.LogError(ex);
        }

        /// <summary>
        /// A format string whose placeholders don't match args, such as "{1}" with one arg, throws
        /// FormatException. It is caught here and logged as an error instead of escaping into the
        /// upgrade run.
        /// </summary>
        private void LogUpgradeOutput(LogLevel level, string format, params object[] args)
        {
            try
            {
                _logger.Log(level, string.Format(CultureInfo.InvariantCulture, format, args), nameof(LogCategory.Db));
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "An exception occured when trying to upgrade the database");
            }
        }
    }
}
