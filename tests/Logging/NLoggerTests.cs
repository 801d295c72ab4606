/*
 * Writes four log lines through the program's logger and reads them back from the logs database.
 * Every line except the debug one is expected as a row with its severity, category, message and
 * exception text.
 */
namespace Mix2WinNext.Tests.Logging
{
    using System;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
    using Xunit;

    public class NLoggerTests
    {
        [Fact]
        public void LogLinesBecomeLogRowsByCategory()
        {
            var logger = TestProgram.Resolve<ILogger>();
            // A new GUID marks this run's lines, so rows from other runs are filtered out.
            var id = Guid.NewGuid().ToString("N");

            logger.Info("imported " + id, LogCategory.Database);
            logger.LogError(new InvalidOperationException("boom"), "failed " + id);
            // A warning given without a category is expected under General, whatever its message
            // says.
            logger.Warn("Foo: unknown category " + id);
            // This Debug-category line is expected not to reach the table.
            logger.Log(LogLevel.Information, "hidden " + id, LogCategory.Debug);
            // Flush makes the logger write out any lines it still holds before the table is read.
            NLog.LogManager.Flush();

            using (var db = new LogsDbContext())
            {
                // Ordering by LogId keeps the rows in the order they were written; Contains runs
                // in memory after ToList.
                var rows = db.Logs.OrderBy(l => l.LogId).ToList().Where(l => l.Message.Contains(id))
                    .Select(l => (l.Severity, l.Category, l.Message, l.Exception));
                Assert.Equal(
                    new[]
                    {
                        ("Info", "Database", "imported " + id, (string)null),
                        ("Error", "General", "failed " + id, "boom"),
                        ("Warn", "General", "Foo: unknown category " + id, null)
                    },
                    rows);
            }
        }
    }
}
