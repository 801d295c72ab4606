/*
 * Exercises the settings, licence, language, role, user, user level, customer, localisation and
 * tinting system combi services resolved from the shared ServicesFixture. Rows are seeded through
 * the fixture's SetSettings or directly through a MainDbContext, then read back through the
 * service under test. The database is shared across the Services collection. So new rows get a
 * random id or a GUID-based tag, and reads are narrowed to those rows.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using Xunit;

    /// <summary>
    /// Settings, the licence and the master data of the main and user databases through their services.
    /// </summary>
    [Collection("Services")]
    public class SettingsAndMasterDataTests
    {
        private readonly ServicesFixture fixture;

        public SettingsAndMasterDataTests(ServicesFixture fixture) => this.fixture = fixture;

        [Fact]
        public void Settings_AreSavedAndReadPerSection()
        {
            var settings = this.fixture.Resolve<ISettingsService>();
            // Start values are written first so the saves below visibly change them.
            this.fixture.SetSettings(c => c.CfgGeneralSettings, Settings.GENERALOPTIONLANGUAGE, "en", Settings.GENERALEXPIRYWARNINGPERIOD, "1");
            this.fixture.SetSettings(c => c.CfgLayoutSettings, "Layout test", "1");
            var warning = settings.GetGeneralSetting(Settings.GENERALEXPIRYWARNINGPERIOD);
            warning.CurrentValue = "30";
            // The setting is read from the service, changed, and passed back through the save
            // command.
            settings.SaveGeneralSettings(new SaveGeneralSettingsCommand(new[] { warning }));
            var layout = settings.GetLayoutSettings().Single(s => s.OptionName == "Layout test");
            layout.CurrentValue = "2";
            settings.SaveLayoutSettings(new SaveLayoutSettingsCommand(new[] { layout }));

            Assert.Equal(30, settings.GetGeneralSettingInt(Settings.GENERALEXPIRYWARNINGPERIOD));
            // A name with no row gives back the default passed in.
            Assert.Equal(2.5, settings.GetGeneralSettingDouble("No such setting", 2.5));
            Assert.Equal("2", settings.GetLayoutSettings().Single(s => s.OptionName == "Layout test").CurrentValue);

            // A changed music password is stored encrypted; an unchanged one is left as it is.
            this.fixture.SetSettings(c => c.CfgMusicSettings, Settings.MUSICUSERPASSWORD, "old");
            var password = settings.GetMusicSettings().Single(s => s.OptionName == Settings.MUSICUSERPASSWORD);
            // SetSettings writes InputType "Text", so the row is marked as Password here before it
            // is saved.
            password.InputType = "Password";
            password.CurrentValue = "n3w";
            settings.SaveMusicSettings(new SaveMusicSettingsCommand(new List<EFSettingBaseEx> { password }));
            var stored = settings.GetMusicSettings().Single(s => s.OptionName == Settings.MUSICUSERPASSWORD);
            // The stored value decrypts to the new password.
            Assert.Equal("n3w", Encryption.Decrypt(stored.CurrentValue));
            stored.InputType = "Password";
            // Saving the stored, already encrypted value again is expected to leave it as it was
            // rather than encrypt it a second time.
            settings.SaveMusicSettings(new SaveMusicSettingsCommand(new List<EFSettingBaseEx> { stored }));
            Assert.Equal(stored.CurrentValue, settings.GetMusicSettings().Single(s => s.OptionName == Settings.MUSICUSERPASSWORD).CurrentValue);
        }

        [Fact]
        public void License_ExpiresAfterThePeriodWithoutUpdates_AndAnUpdateRenewsIt()
        {
            var license = this.fixture.Resolve<ILicenseService>();
            var updates = new List<LicenseUpdate>();
            // Every LicenseUpdate sent while registered is collected for the check at the end.
            this.fixture.Resolve<IMessengerService>().Register<LicenseUpdate>(this, updates.Add);
            // Expiry is off, the period is 365 days with a 30-day warning, and the last
            // registration (stored as ticks in invariant culture) lies 400 days back. So the
            // expiry falls 400 − 365 = 35 days ago.
            this.fixture.SetSettings(
                c => c.CfgGeneralSettings,
                Settings.GENERALEXPIRYENABLED, "False", Settings.GENERALEXPIRYPERIOD, "365", Settings.GENERALEXPIRYWARNINGPERIOD, "30",
                Settings.GENERALLASTLICENSEREGISTRATION, DateTime.Now.AddDays(-400).Ticks.ToString(CultureInfo.InvariantCulture));

            // While disabled, the licence is neither enabled, nor expired, nor about to expire.
            Assert.False(license.IsEnabled() || license.IsLicenseExpired() || license.IsLicenseAboutToExpire(out _));
            license.Enable();
            Assert.True(license.IsEnabled());
            // lapsed compares the expiry day with a fixed day of the expiry's own year. So whether
            // the licence counts as expired depends on the time of year the test runs, not only on
            // the 35 days.
            var lapsed = DateTime.Now.AddDays(-35) >= new DateTime(DateTime.Now.AddDays(-35).Year, 4, 1); // from the 1st of April of the expiry year on
            Assert.Equal(lapsed, license.IsLicenseExpired());
            // An expiry 35 days past still counts as about to expire, and the out value is that
            // expiry day.
            Assert.True(license.IsLicenseAboutToExpire(out var expiry));
            Assert.Equal(DateTime.Now.AddDays(-35).Date, expiry.Date);

            // Renews the licence from now, so the expiry moves to 365 days ahead.
            license.ResetLicense();
            // Unregistering before the next checks keeps any updates they send out of the list.
            this.fixture.Resolve<IMessengerService>().Unregister(this);
            Assert.False(license.IsLicenseExpired() || license.IsLicenseAboutToExpire(out expiry));
            Assert.Equal(DateTime.Now.AddDays(365).Date, expiry.Date);
            // Two updates were collected: the first carrying lapsed, and the last, from the reset,
            // not expired.
            Assert.Equal(new[] { lapsed, false }, updates.Select(u => u.IsExpired));
        }

        [Fact]
        public async Task MasterData_LanguagesRolesUsersUserLevelsAndCustomers()
        {
            // A GUID-based tag names every row so it can be found among rows that other tests
            // left.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Ids from 1000 up keep clear of the low ids already in the shared database.
            var levelId = new Random().Next(1000, int.MaxValue);
            using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                context.UserLevels.Add(new UserLevel { UserLevelId = levelId, UserLevel1 = 3, Password = tag, EnableLogin = false });
                context.Languages.Add(new Language { IsoCode = tag, Name = "Test " + tag, Table = "T" + tag, Valid = true });
                // The user level is saved before the role that refers to it by UserLevelId.
                context.SaveChanges();
                context.Roles.Add(new Role { RoleId = levelId, RoleName = tag, UserLevelId = levelId });
                context.SaveChanges();
            }

            Assert.Contains(await this.fixture.Resolve<ILanguageService>().GetLanguagesAsync(), l => l.IsoCode == tag);
            var role = this.fixture.Resolve<IRoleService>().GetRoles().Single(r => r.RoleName == tag);
            var users = this.fixture.Resolve<IUserService>();
            // The user is added under the new role and read back with that role's id.
            await users.AddUserAsync(new AddUserCommand(new User { UserName = tag, Password = "pw", RoleId = role.RoleId }));
            Assert.Equal(role.RoleId, (await users.GetUsersAsync()).Single(u => u.UserName == tag).RoleId);

            var levels = this.fixture.Resolve<IUserLevelService>();
            var changed = (await levels.GetUserLevelsAsync()).Single(l => l.UserLevelId == levelId);
            changed.EnableLogin = true;
            // Only the changed level is passed, and its EnableLogin change is expected to be
            // stored.
            await levels.UpdateUserLevelsAsync(new UpdateUserLevelsCommand(new List<UserLevel> { changed }));
            Assert.True((await levels.GetUserLevelsAsync()).Single(l => l.UserLevelId == levelId).EnableLogin);

            var customers = this.fixture.Resolve<ICustomersService>();
            customers.Create(new Customer { Name = tag, Active = true });
            Assert.Equal(tag, customers.GetCustomerByName(tag).Name);
            // The no-customer entry is named NoCust, and repeated calls give the same id rather
            // than a new customer each time.
            Assert.Equal("NoCust", customers.GetNoCustomer().Name);
            Assert.Equal(customers.GetNoCustomer().CustomerId, customers.GetNoCustomer().CustomerId);
        }

        [Fact]
        public void Localization_TranslatesFromTheTableOfTheCurrentLanguage()
        {
            // The name serves as both the language's IsoCode and its translations table, unique
            // per run.
            var table = "Translations" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                context.Languages.Add(new Language { IsoCode = table, Name = table, Table = table, Valid = true });
                context.SaveChanges();
                context.Database.ExecuteSqlCommand($"CREATE TABLE [{table}] (autoinc int, id int, translatedtext nvarchar(255))");
                // The translations table gets a single row: the CANCEL id with its text.
                context.Database.ExecuteSqlCommand($"INSERT INTO [{table}] (autoinc, id, translatedtext) VALUES (1, {Translations.CANCEL}, 'Abbrechen')");
            }

            var localization = this.fixture.Resolve<ILocalizationService>();
            // Switches by IsoCode, which here is the table's name.
            localization.SwitchTo(table);
            Assert.Equal(table, localization.GetCurrentLanguage());
            Assert.Equal("Abbrechen", localization.Translate(Translations.CANCEL));
            // The id given as a number or as its digits finds the same row.
            Assert.Equal("Abbrechen", localization.Translate(Translations.CANCEL.ToString()));
            // An id missing from the table gives null.
            Assert.Null(localization.Translate(Translations.CONTINUE));
            // Text that is not an id comes back unchanged.
            Assert.Equal("plain text", localization.Translate("plain text"));
        }

        [Fact]
        public void TintingSystemCombis_FitTheColorantsAndCanistersOfTheDispenser()
        {
            // The upper bound of int.MaxValue / 2 keeps id + 1 from overflowing.
            var id = new Random().Next(1000, int.MaxValue / 2);
            using (var context = this.fixture.Resolve<IContextFactory<MainDbContext>>().Create())
            {
                context.TintingSystemCombis.Add(new TintingSystemCombi { TSCombiId = id, TSCombiName = "Two" });
                context.TintingSystemCombis.Add(new TintingSystemCombi { TSCombiId = id + 1, TSCombiName = "Three" });
                // Two uses canisters and colorants 1 and 2; Three uses 1, 2 and 16.
                context.TsCombiCanisterColorant.AddRange(new[] { (id, 1), (id, 2), (id + 1, 1), (id + 1, 2), (id + 1, 16) }
                    .Select(c => new TSCombiCanisterColorant { TSCombiId = c.Item1, CanisterId = c.Item2, ColorantId = c.Item2 }));
                context.SaveChanges();
            }

            // Only the two combis seeded here are kept, since other combis may exist in the shared
            // database.
            string Fitting(int colorants, int canisters) => string.Join(",", this.fixture.Resolve<ITintingSystemCombiService>()
                .GetTintingSystemCombis(colorants, canisters).Where(c => c.TSCombiId >= id && c.TSCombiId <= id + 1).Select(c => c.TSCombiName));
            // With 3 colorants and 16 canisters both combis fit. With 12 canisters, Three drops
            // out although it uses only three canisters, so its canister id 16 is what excludes
            // it.
            Assert.Equal("Three,Two", Fitting(3, 16));
            Assert.Equal("Two", Fitting(3, 12));
            // With 3 colorants Three was kept despite colorant id 16, so colorants go by count.
            // With only 2 colorants, Three's three colorants exclude it.
            Assert.Equal("Two", Fitting(2, 16));
        }
    }
}
