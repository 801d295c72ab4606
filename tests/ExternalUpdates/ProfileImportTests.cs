/*
 * Imports a zipped profile through the profile settings processor and checks which general
 * settings and master data it changes in the main database. Before the import, the Setting helper
 * seeds an ordinary option and the last licence registration setting. The profile then carries new
 * values for both plus one unit row. After Load, the ordinary option and the unit are expected to
 * change, while the licence setting keeps its old value.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.IO;
    using System.Linq;
    using Ionic.Zip;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;
    using Xunit;

    public class ProfileImportTests
    {
        /// <summary>
        /// A random id for each instance, used in the option name, the archive name and the unit id
        /// so that runs do not collide.
        /// </summary>
        private readonly int _id = new Random().Next();

        /// <summary>
        /// Sets a general setting's current value, first adding the row with its required columns
        /// when no setting of that name exists; the caller saves the changes.
        /// </summary>
        private static void Setting(MainDbContext db, string name, string value)
        {
            var setting = db.CfgGeneralSettings.FirstOrDefault(s => s.OptionName == name);
            if (setting == null)
            {
                db.CfgGeneralSettings.Add(setting = new CfgGeneralSetting { OptionName = name, InputData = string.Empty, InputType = "Text", DataType = "String", Valid = true });
            }

            setting.CurrentValue = value;
        }

        [Fact]
        public void AProfileArchiveUpdatesTheSettingsAndTheMasterData()
        {
            // license holds the option name of the last licence registration, not a value.
            string option = "Option" + _id, license = Settings.GENERALLASTLICENSEREGISTRATION;
            using (var db = new MainDbContext())
            {
                Setting(db, option, "old");
                Setting(db, license, "1");
                db.SaveChanges();
            }

            // Each General table row pairs an option name with the value the profile sets for it.
            var settings = $"<Table><OptionName>{option}</OptionName><CurrentValue>new</CurrentValue></Table><Table><OptionName>{license}</OptionName><CurrentValue>2</CurrentValue></Table>";
            // The other sections are present but empty; Units adds one unit keyed by this run's
            // id.
            var profile = $"<M2WInstall><ForceSettings /><General>{settings}</General><Acropolis /><Color /><Price /><Printer /><MusicSettings />"
                + "<DefaultDispenserOptions /><SpectroOptions /><Layout />"
                + $"<Units><Table><UnitId>{_id}</UnitId><Name>Litre</Name><ShortName>l</ShortName><IsVolume>true</IsVolume><ConversionFactor>1</ConversionFactor></Table></Units></M2WInstall>";
            var archive = Path.Combine(Path.GetTempPath(), $"profile{_id}.pro");
            using (var zip = new ZipFile())
            {
                // The profile XML sits in a folder inside the archive, not at its root.
                zip.AddEntry($"profile{_id}/profile.xml", profile);
                zip.Save(archive);
            }

            // Load takes the archive's file name and its full path, and returns true on success.
            Assert.True(TestProgram.Resolve<IProfileSettingsProcessor>().Load(Path.GetFileName(archive), archive, false));

            using (var db = new MainDbContext())
            {
                Assert.Equal("new", db.CfgGeneralSettings.Single(s => s.OptionName == option).CurrentValue);
                // The profile's value 2 is not applied: the licence registration keeps the 1
                // seeded above.
                Assert.Equal("1", db.CfgGeneralSettings.Single(s => s.OptionName == license).CurrentValue);
                Assert.Equal("Litre", db.Units.Single(u => u.UnitId == _id).Name);
            }
        }
    }
}
