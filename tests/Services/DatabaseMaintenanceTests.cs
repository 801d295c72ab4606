namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Xunit;

    /// <summary>
    /// Database upgrades through DbUp with the schema scripts embedded in the database assemblies, and the daily backups.
    /// </summary>
    [Collection("Services")]
    public class DatabaseMaintenanceTests
    {
        private readonly ServicesFixture fixture;

        public DatabaseMaintenanceTests(ServicesFixture fixture) => this.fixture = fixture;

        [Fact]
        public void UpgradeScripts_AreEmbeddedPerDatabase_AndRunAgainstSqlServerOnly()
        {
            // Each of the four database assemblies embeds exactly one 0001 schema script.
            Assert.All(
                new[] { typeof(MainDbContext), typeof(UserDbContext), typeof(LogsDbContext), typeof(BrandDbContext) },
                t => Assert.Single(t.Assembly.GetManifestResourceNames(), n => n.Contains(".Scripts.0001_") && n.EndsWith("Schema.sql")));
            this.fixture.SetSettings(c => c.CfgMusicSettings, Settings.MUSICUSERPASSWORD, "stored-password");

            // DbUp's SQL Server connection is host-bound: each database reports the failure instead of upgrading.
            var results = this.fixture.Resolve<IDatabaseUpgradeService>().RunUpgradeScripts();
            // Only these three databases, in this order. The brand database is not among the
            // results, though its assembly carries a script.
            Assert.Equal(new[] { "Mix2WinNextUser", "Mix2WinNextMain", "Mix2WinNextLogs" }, results.Select(r => r.DatabaseName));
            // Assert.False(a || b): every result is unsuccessful and carries an error.
            Assert.All(results, r => Assert.False(r.Successful || r.Error == null));
        }

        [Fact]
        public void DailyBackup_KeepsFiveBackups_AndBacksUpOnlyWhenTodaysIsMissing()
        {
            Directory.CreateDirectory(AppSettings.DbBackupFolder);
            // Names are Mix2WinNext{database}_yyyyMMdd.bak, with daysAgo 0 for today.
            string Backup(string database, int daysAgo) => Path.Combine(AppSettings.DbBackupFolder, $"Mix2WinNext{database}_{DateTime.Today.AddDays(-daysAgo):yyyyMMdd}.bak");
            // Main backups for today and the six days before.
            var mainBackups = Enumerable.Range(0, 7).Select(d => Backup("Main", d)).ToList();
            mainBackups.Concat(new[] { Backup("Logs", 0) }).ToList().ForEach(f => File.WriteAllText(f, f));

            var backups = this.fixture.Resolve<IDatabaseBackupService>();
            backups.BackupDatabases(); // both have today's backup: nothing to back up
            // Main and Logs both have today's file, so nothing runs. Only the five newest main
            // backups (0–4 days) remain.
            Assert.Equal(mainBackups.Select(File.Exists), new[] { true, true, true, true, true, false, false });

            // Without today's backup, BACKUP DATABASE runs on SQL Server (host-bound).
            File.Delete(Backup("Logs", 0));
            var error = Assert.ThrowsAny<Exception>(() => backups.BackupDatabases());
            Assert.Contains("DatabaseHelper.BackupDatabase", error.StackTrace);

            // A failed backup does not keep the next one from running.
            Assert.ThrowsAny<Exception>(() => backups.BackupDatabases());
            // The Logs file of today was deleted above.
            mainBackups.ForEach(File.Delete);
        }
    }
}
