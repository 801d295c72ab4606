/*
 * NLog target that stores each log event as a Log row in the logs database, except events whose
 * category is Debug. Messages arrive as "Category: text". SplitMessage takes the category from the
 * text before the first colon when that text names a LogCategory value; otherwise the whole text
 * is filed under General. One context is created when NLog initializes the target, then reused and
 * saved after every event.
 */
using System;
using System.Diagnostics;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
using JaltaVan.Mix2WinNext.Entities.Logs;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace JaltaVan.Mix2WinNext.Log
{
    /// <summary>
    /// NLog configuration refers to this target type by the name given here.
    /// </summary>
    [Target("LogsToDbContext")]
    public class LogsDbContextTarget : Target
    {
        private const char categoryMessageSeperator = ':';
        private LogsDbContext DbContext { get; set; }
        protected override void InitializeTarget()
        {
            DbContext = IoC.Get<IContextFactory<LogsDbContext>>().Create();
        }

        protected override void Write(LogEventInfo logEvent)
        {
            (string category, string message) = SplitMessage(logEvent.Message);
            
            var logEntity = new JaltaVan.Mix2WinNext.Entities.Logs.Log
                                { Category = category, 
                                    Logged = DateTime.Now, 
                                    Exception = logEvent.Exception?.Message, 
                                    Message = message,
                                    Severity = logEvent.Level.ToString()
                                };

            // Debug-category entries are built but then dropped here, so they never reach the
            // database.
            if (logEntity.Category != LogCategory.Debug.ToString())
            {
                DbContext.Logs.Add(logEntity);
                DbContext.SaveChanges();
            }
        }

        private (string category, string message) SplitMessage(string rawMessage)
        {
            LogCategory defaultCategory = LogCategory.General;
            string category = defaultCategory.ToString();
            string message = rawMessage;

            // Example: "General: disk full" gives category General and message "disk full". "Time
            // 10:30" has the prefix "Time 10", which names no LogCategory (the match is
            // case-sensitive), so the text stays whole under General.
            if (rawMessage.Contains(categoryMessageSeperator))
            {
                string categoryStr = rawMessage.Split(categoryMessageSeperator).First().Trim();

                if (Enum.IsDefined(typeof(LogCategory), categoryStr) || categoryStr.Equals(LogCategory.General.ToString(), StringComparison.InvariantCulture))
                {
                        category = categoryStr;

                        message = rawMessage.Trim().StartsWith(categoryStr, StringComparison.InvariantCulture) 
                                        ? rawMessage.Substring(categoryStr.Length).Trim() 
                                        : rawMessage; ;

                        message = message.TrimStart($"{categoryMessageSeperator} ".ToCharArray());
                } 

            }

            return (category: category, message: message);
        }
    }
}
