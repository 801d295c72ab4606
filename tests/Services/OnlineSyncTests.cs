/*
 * Runs the program's online side against an OnlineServer object that keeps accounts, uploaded
 * tables, files and queued transactions in memory, keyed by install id. Each test adds an account
 * and writes the music settings that point the program at the server's URLs with a given password.
 * It then drives IMusicService or OnlineSync and reads the results back from the server's
 * dictionaries and from the main database of the shared ServicesFixture. Settings written here
 * stay changed for later tests in the same collection.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;
    using Stubs.Online;
    using Xunit;
    using OnlineSync = JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync.OnlineSync;

    /// <summary>
    /// Mix2Win Online against the CRM and file-transfer stand-in server, at the loopback addresses of the Music settings.
    /// </summary>
    [Collection("Services")]
    public class OnlineSyncTests
    {
        private readonly ServicesFixture fixture;

        public OnlineSyncTests(ServicesFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// The arguments after the selector are name/value pairs that SetSettings reads two at a
        /// time, so the list must stay even. Both backup options are written false here, so only a
        /// test that turns one on uploads backups.
        /// </summary>
        private void SetMusicSettings(OnlineServer server, string password) => this.fixture.SetSettings(
            c => c.CfgMusicSettings,
            Settings.MUSICUSEREMAILID, "shop@localhost", Settings.MUSICUSERPASSWORD, password, Settings.MUSICMIX2WINNEXTID, "M2W-1",
            Settings.MUSICMSASERVERURL, server.CrmUrl, Settings.MUSICFTASERVERURL, server.FtaUrl, Settings.MUSICPROXYREQUIRED, "false", Settings.MUSICBACKUPMAIN, "false", Settings.MUSICBACKUPUSER, "false");

        [Fact]
        public void Sync_LogsInAndUploadsTheDataSets_AndEachTransactionTypeIsCarriedOutAndReported()
        {
            const string password = "stored-password";
            using (var server = new OnlineServer())
            {
                // The returned install id keys every table, file and transaction the server holds
                // for this account.
                var installId = server.AddAccount("shop@localhost", password, "M2W-1");
                this.SetMusicSettings(server, password);
                var music = this.fixture.Resolve<IMusicService>();
                // The stored password and the one in the settings match, so the connection check
                // is expected to pass.
                Assert.True(music.CheckConnection());

                // Login, system and version info; the settings and delivery tables are read with T-SQL on SQL Server (host-bound).
                this.fixture.Resolve<OnlineSync.Factory>()().Sync(this.fixture.Resolve<OnlineSettings.Factory>()());
                // The sync is expected to have uploaded a SysInfo table with a MachineName row
                // equal to this machine's name, and a Version table.
                Assert.Contains(server.Tables[(installId, "SysInfo")].Tables[0].Rows.Cast<System.Data.DataRow>(), r => (string)r["Name"] == "MachineName" && (string)r["Value"] == Environment.MachineName);
                Assert.True(server.Tables.ContainsKey((installId, "Version")));

                var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "a.log"), "log a");
                // Put on the server so the DownloadFile transaction below has something to fetch.
                server.Files[(installId, "promo/promo.txt")] = Encoding.UTF8.GetBytes("StartDateTime:1/1/2020");
                // The setting starts at "old" so a successful Settings transaction shows as the
                // change to "new".
                this.fixture.SetSettings(c => c.CfgGeneralSettings, "Online test setting", "old");
                // QueueTransaction takes field name/value pairs and returns the id used later to
                // read Status and Message. There is one transaction per type, plus a download of a
                // file the server lacks.
                var setting = server.QueueTransaction(installId, "Type", "Settings", "SourcePath", "CFGGeneralSettings", "OptionName", "Online test setting", "Value", "new");
                var upload = server.QueueTransaction(installId, "Type", "UploadFile", "SourcePath", Path.Combine(folder, "*.log"), "OptionName", "logs");
                var download = server.QueueTransaction(installId, "Type", "DownloadFile", "SourcePath", "promo/promo.txt", "FileDestination", Path.Combine(folder, "in", "promo.txt"));
                var missing = server.QueueTransaction(installId, "Type", "DownloadFile", "SourcePath", "promo/none.txt", "FileDestination", Path.Combine(folder, "none.txt"));
                var brand = server.QueueTransaction(installId, "Type", "UploadBrands", "TableName", "Brand1");
                var deleteFile = server.QueueTransaction(installId, "Type", "DeleteFile", "SourcePath", "x");
                var deleteBrand = server.QueueTransaction(installId, "Type", "DeleteBrand", "TableName", "Brand1");

                // One pass is expected to carry out the queued transactions and write each outcome
                // back to the server.
                music.ProcessTransactions();

                // Joins status and message with a colon, so an empty message yields "Transfered:".
                string Status(long id) => server.Transactions[id]["Status"] + ":" + server.Transactions[id]["Message"];
                Assert.Equal("Transfered:", Status(setting));
                using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
                {
                    Assert.Equal("new", context.CfgGeneralSettings.Single(s => s.OptionName == "Online test setting").CurrentValue);
                }

                // The *.log pattern matches the one log file, which lands under the OptionName as
                // its folder: logs/a.log.
                Assert.Equal("Transfered:1 files uploaded", Status(upload));
                Assert.Equal("log a", Encoding.UTF8.GetString(server.Files[(installId, "logs/a.log")]));
                // The test never creates the "in" folder, so the download is expected to create
                // it.
                Assert.Equal("Transfered:promo.txt downloaded", Status(download));
                Assert.Equal("StartDateTime:1/1/2020", File.ReadAllText(Path.Combine(folder, "in", "promo.txt")));
                // Only the Failed prefix is fixed; the message is left open.
                Assert.StartsWith("Failed:", Status(missing));
                // UploadBrands ends as Confirmed rather than Transfered.
                Assert.Equal("Confirmed:Brand Brand1 updated", Status(brand));
                // DeleteFile is not a type the processing knows.
                Assert.Equal("Failed:Unknown transaction type", Status(deleteFile));
                Assert.Equal("Failed:Failed to delete brand Brand1", Status(deleteBrand)); // DROP DATABASE: SQL Server (host-bound)
                // Exactly one logout is recorded across the sync and the transaction pass.
                Assert.Equal(1, server.Logouts);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// With the wrong password the check fails, and ProcessTransactions returns without taking
        /// the queued transaction, which stays Pending.
        /// </summary>
        [Fact]
        public void AWrongPassword_FailsTheConnectionCheck_AndNoTransactionIsTaken()
        {
            using (var server = new OnlineServer())
            {
                var installId = server.AddAccount("shop@localhost", "stored-password", "M2W-1");
                this.SetMusicSettings(server, "wrong-password");
                var transaction = server.QueueTransaction(installId, "Type", "UploadBrands", "TableName", "Brand1");

                var music = this.fixture.Resolve<IMusicService>();
                Assert.False(music.CheckConnection());
                music.ProcessTransactions();
                Assert.Equal("Pending", server.Transactions[transaction]["Status"]);
            }
        }

        [Fact]
        public void DatabaseBackupUpload_SendsTheLatestBackupOfEachChosenDatabase()
        {
            using (var server = new OnlineServer())
            {
                var installId = server.AddAccount("shop@localhost", "stored-password", "M2W-1");
                this.SetMusicSettings(server, "stored-password");
                // Turns on the Main backup only; the User backup option stays false from
                // SetMusicSettings.
                this.fixture.SetSettings(c => c.CfgMusicSettings, Settings.MUSICBACKUPMAIN, "true");
                Directory.CreateDirectory(AppSettings.DbBackupFolder);
                var files = new[] { "Mix2WinNextMain_20200101.bak", "Mix2WinNextMain_20200102.bak", "Mix2WinNextUser_20200102.bak" }.Select(f => Path.Combine(AppSettings.DbBackupFolder, f)).ToList();
                // Each file's content is its own name.
                files.ForEach(f => File.WriteAllText(f, Path.GetFileName(f)));

                this.fixture.Resolve<IMusicService>().UploadDatabaseBackups();

                // Of the two Main files, only the one written last (the later name) is sent, under
                // Backup/; the User file is not sent.
                Assert.Equal(new[] { (installId, "Backup/Mix2WinNextMain_20200102.bak") }, server.Files.Keys);
                files.ForEach(File.Delete);
            }
        }
    }
}
