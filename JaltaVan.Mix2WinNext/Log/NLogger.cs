/*
 * Application logger that prefixes every message with its category as "Category: text" and passes
 * it to NLog, whose configured targets, such as LogsDbContextTarget, split it back apart. All
 * state is static, so every instance shares one NLog logger, one logs database context and one
 * purge timestamp. Before fetching the logger, the static constructor puts the logs connection
 * string where NLog configuration can read it, then attempts a first purge. After that, every
 * logging call also calls Purge, which runs its stored procedure at most once per calendar day.
 */
namespace JaltaVan.Mix2WinNext.Log
{
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using NLog;
    using NLog.Config;
    using System;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using ILogger = JaltaVan.Mix2WinNext.Common.Diagnostics.ILogger;
    using LogLevel = JaltaVan.Mix2WinNext.Common.Diagnostics.LogLevel;

    public class NLogger : ILogger
    {
        private static DateTime _lastPurge = DateTime.MinValue;
        private static readonly Logger _logger;
        private static LogsDbContext DbContext;

        static NLogger()
        {
            DbContext = IoC.Get<IContextFactory<LogsDbContext>>().Create();
            // Stored in NLog's global diagnostics context, where configuration can read it under
            // the name logsConnectionString.
            GlobalDiagnosticsContext.Set("logsConnectionString", ConnectionStrings.LogsDbConnectionString);

            _logger = LogManager.GetCurrentClassLogger();
            Purge();
        }

        public void LogError(string message)
        {
            LogError(message, LogCategory.General);
        }

        public void LogError(string message, LogCategory logCategory)
        {
            LogError(message, logCategory.ToString());
        }

        public void LogError(string message, string logCategory)
        {
            _logger.Error($"{logCategory}: {message}");
            Purge();
        }

        public void LogError(Exception ex)
        {
            // An empty message still produces "General: ". The target files this under General
            // with an empty message, and the exception's message goes in its own field.
            LogError(ex, string.Empty);
        }

        public void LogError(Exception ex, string message)
        {
            LogError(ex, message, LogCategory.General.ToString());
        }

        public void LogError(Exception ex, string message, string logCategory)
        {
            _logger.Error(ex, $"{logCategory}: {message}");
            Purge();
        }

        public void Info(string message)
        {
            Info(message, LogCategory.General);
        }

        public void Info(string message, string logCategory)
        {
            _logger.Info($"{logCategory}: {message}");
            Purge();
        }

        public void Info(string message, LogCategory logCategory)
        {
            Info(message, logCategory.ToString());
        }

        public void Log(LogLevel level, string message)
        {
            this.Log(level, message, LogCategory.General);
        }

        public void Log(LogLevel level, string message, LogCategory logCategory)
        {
            this.Log(level, message, logCategory.ToString());
        }

        public void Log(LogLevel level, string message, string logCategory)
        {
            switch (level)
            {
                case LogLevel.Error:
                    _logger.Error($"{logCategory}: {message}");
                    break;
                case LogLevel.Info:
                    _logger.Info($"{logCategory}: {message}");
                    break;
                case LogLevel.Trace:
                    _logger.Trace($"{logCategory}: {message}");
                    break;
                case LogLevel.Warn:
                    _logger.Warn($"{logCategory}: {message}");
                    break;
                // Any other level throws here, before logging or purging.
                default:
                    throw new NotSupportedException();
            }

            Purge();
        }

        public void Warn(string message)
        {
            Warn(message, LogCategory.General.ToString());
        }

        public void Warn(string message, string logCategory)
        {
            _logger.Warn($"{logCategory}: {message}");
            Purge();
        }

        public void Warn(string message, LogCategory logCategory)
        {
            Warn(message, logCategory.ToString());
        }

        private static void Purge()
        {
            // _lastPurge starts at DateTime.MinValue, so the first call always purges. Later calls
            // return here until the local date changes.
            if ((DateTime.Today - _lastPurge).TotalDays < 1)
            {
                return;
            }

            try
            {
                // The stored procedure cleans rows using a cutoff two months before the current
                // UTC time.
                DbContext.Database.ExecuteSqlCommand("SP_CleanLog @Date", new SqlParameter("@Date", DateTime.UtcNow.AddMonths(-2)));
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.GetBaseException().ToString());
            }

            // This is set even when the command failed, so a failing purge is retried the next day
            // rather than on every log call.
            _lastPurge = DateTime.Today;
        }
    }
}
