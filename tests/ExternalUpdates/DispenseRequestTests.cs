namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests;
    using Xunit;

    public class DispenseRequestTests
    {
        [Fact]
        public void AMalformedDispenseRequestEndsInTheFailedFolder()
        {
            using (var db = new MainDbContext())
            {
                var allowed = db.CfgGeneralSettings.FirstOrDefault(s => s.OptionName == Settings.GENERALALLOWTHIRDPARTYDISPENSEJOBS);
                if (allowed == null)
                {
                    db.CfgGeneralSettings.Add(allowed = new CfgGeneralSetting { OptionName = Settings.GENERALALLOWTHIRDPARTYDISPENSEJOBS, InputData = string.Empty, InputType = "Bool", DataType = "Bool", Valid = true });
                }

                allowed.CurrentValue = "true";
                db.SaveChanges();
            }

            var name = Guid.NewGuid().ToString("N") + ".xml";
            Directory.CreateDirectory(AppSettings.DispenseRequestsFolder);
            File.WriteAllText(Path.Combine(AppSettings.DispenseRequestsFolder, name), "<Unknown><Request /></Unknown>");

            // At its start the watcher handles the requests that are already there.
            var watcher = TestProgram.Resolve<DispenseRequestsWatcher>();
            try
            {
                watcher.Start().Wait();
            }
            finally
            {
                watcher.Dispose();
            }

            Assert.True(File.Exists(Path.Combine(AppSettings.DispenseRequestsFailedFolder, name)));
        }
    }
}
