/*
 * Resolves services from the shared ServicesFixture and checks what they leave behind: system info
 * rows in the main database, promotion folders on disk, substrate and reflectance rows read from
 * an XML file, and the navigation history. The promotion and substrate tests put a GUID or a
 * random number into names, so their queries and folder checks do not match data from other runs.
 * Database checks open a fresh context through Main after the service call, so they read what was
 * saved.
 */
namespace Mix2WinNext.Tests.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Advertisements;
    using JaltaVan.Mix2WinNext.Services.Contracts.Advertisements;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using JaltaVan.Valviza.Standards;
    using JaltaVan.Valviza.Standards.Base;
    using Xunit;

    /// <summary>
    /// System info rows, the promotions of the promo folder, predefined substrates from XML and the navigation history.
    /// </summary>
    [Collection("Services")]
    public class SystemInfoAndScheduleTests
    {
        /// <summary>
        /// Injected by xUnit for the Services collection rather than built in this class.
        /// </summary>
        private readonly ServicesFixture fixture;

        public SystemInfoAndScheduleTests(ServicesFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Each call opens a new context, which the caller must dispose, as the using blocks do.
        /// </summary>
        private MainDbContext Main() => this.fixture.Resolve<IContextFactory<MainDbContext>>().Create();

        [Fact]
        public void CmmService_WritesTheSystemInfoRows()
        {
            var cmm = this.fixture.Resolve<ICMMService>();
            // Two dates are set in turn, and the assertion expects a single ExpireDate row holding
            // the later date, so the second call replaces the row instead of adding one.
            cmm.OnSetExpiryDate(new DateTime(2030, 4, 1));
            cmm.OnSetExpiryDate(new DateTime(2031, 4, 1));
            cmm.UpdatePrinterStatus(); // WMI finds no printer here
            using (var context = this.Main())
            {
                // The date is kept in MM/dd/yyyy form: 1 April 2031 becomes 04/01/2031.
                Assert.Equal("04/01/2031", context.ExtSysInfoCmm.Single(e => e.EntryType == "ExpireDate").EntryValue);
                Assert.Equal("Unknown", context.ExtSysInfoCmm.Single(e => e.EntryType == "PrinterStatus").EntryValue);
            }
        }

        [Fact]
        public void PromotionManager_RunsTheCurrentPromotionOfPromoTxt_AndDeletesEndedOnes()
        {
            // Creates a uniquely named folder under the promo folder with each file (its content
            // is its own name) and a promo.txt. The promo.txt holds start and end lines in
            // MM/dd/yyyy HH:mm form, then a Video: line per .mp4 file and a Picture: line per
            // other file. For running that gives StartDateTime, EndDateTime, Picture:a.png,
            // Video:b.mp4.
            string Promo(string name, DateTime start, DateTime end, params string[] files)
            {
                var folder = Path.Combine(AppSettings.PromoFolder, name + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                files.ToList().ForEach(f => File.WriteAllText(Path.Combine(folder, f), f));
                File.WriteAllLines(Path.Combine(folder, "promo.txt"), new[] { $"StartDateTime:{start:MM/dd/yyyy HH:mm}", $"EndDateTime:{end:MM/dd/yyyy HH:mm}" }
                    .Concat(files.Select(f => (f.EndsWith(".mp4") ? "Video:" : "Picture:") + f)));
                return folder;
            }

            // Yesterday to tomorrow is current, three to two days ago has ended, and two to three
            // days ahead has not begun.
            var running = Promo("running", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), "a.png", "b.mp4");
            var ended = Promo("ended", DateTime.Now.AddDays(-3), DateTime.Now.AddDays(-2), "c.png");
            var coming = Promo("coming", DateTime.Now.AddDays(2), DateTime.Now.AddDays(3), "d.png");

            var active = this.fixture.Resolve<IPromotionManager>().GetActivePromotion();
            // The two entries are the running promotion's two files; GetActivePromotion is
            // expected to delete the ended folder and keep the coming one.
            Assert.Equal(2, active.Count);
            Assert.False(Directory.Exists(ended));
            Assert.True(Directory.Exists(coming));

            var advertisement = this.fixture.Resolve<IAdvertisementService>().GetCurrentAdvertisement();
            // The video b.mp4 is expected first, although a.png comes first in promo.txt.
            Assert.Equal(Path.Combine(running, "b.mp4"), advertisement.File);
            Assert.True(advertisement.IsVideo && !advertisement.IsImage);
            // Asking again before Done returns the same object.
            Assert.Same(advertisement, this.fixture.Resolve<IAdvertisementService>().GetCurrentAdvertisement());
            // Done moves the service on to the next file, the picture.
            advertisement.Done();
            Assert.Equal(Path.Combine(running, "a.png"), this.fixture.Resolve<IAdvertisementService>().GetCurrentAdvertisement().File);
            // Both remaining folders are removed here; the ended one is already gone.
            Directory.Delete(running, true);
            Directory.Delete(coming, true);
        }

        [Fact]
        public void PredefinedSubstrates_AreReadFromTheBackgroundSetXml()
        {
            // A random id from 1000 upward goes into the name, so Single below matches only this
            // row.
            var id = new Random().Next(1000, int.MaxValue);
            var values = new ColorValues { Lab = new[] { 90.0, 1.5, -2.5 }, LCh = new[] { 90.0, 2.9, 301.0 }, RGB = new[] { 230, 231, 240 } };
            var set = new BackgroundSet { Backgrounds = new[] { new Background { Id = id, Name = "White card " + id, Reflections = new SampleReflections { Reflections = new[] { 80.0, 90.0 }, ReflectionsSCE = new[] { 78.0, 88.0 }, D65CIE10Gloss = values } } } };
            var file = Path.GetTempFileName();
            // Serializes the set to an XML document and saves it to a temp file for ProcessFile to
            // read.
            BaseSerialization<BackgroundSet>.Serialize(set).Save(file);

            Assert.True(this.fixture.Resolve<IPredefinedSubstrateService>().ProcessFile(file));
            // A path with no file behind it makes ProcessFile return false.
            Assert.False(this.fixture.Resolve<IPredefinedSubstrateService>().ProcessFile(file + ".missing"));
            using (var context = this.Main())
            {
                var substrate = context.Substrates.Single(s => s.Name == "White card " + id);
                var reflectance = context.Reflectances.Single(r => r.ReflectanceId == substrate.ReflectanceId);
                Assert.Equal(new[] { 90.0, 1.5, -2.5 }, new[] { reflectance.CieL, reflectance.Ciea, reflectance.Cieb });
                // RGB 230, 231, 240 is stored as hex: E6, E7, F0.
                Assert.Equal("E6E7F0", reflectance.Rgb);
                // Only checks that the text 0.8 occurs in Data; 80.0 divided by 100 gives that
                // value.
                Assert.Contains("0.8", reflectance.Data);
            }
        }

        [Fact]
        public void Navigation_KeepsTheHistory_AndGoesBackWithTheStoredState()
        {
            var navigation = this.fixture.Resolve<INavigationService>();
            var shown = new List<object>();
            // Records the view model of each NavigationCommand in order; it is unregistered after
            // GoBack so that later messages do not reach this list.
            this.fixture.Resolve<IMessengerService>().Register<NavigationCommand>(this, c => shown.Add(c.ViewModel));
            // The final assertion expects the fixture to return this same ViewModel instance each
            // time, so first is the object navigation shows.
            var first = this.fixture.Resolve<ViewModel>();
            first.State = new State();
            var firstState = first.State;

            navigation.NavigateTo(typeof(ViewModel));
            Assert.False(navigation.CanGoBack());
            navigation.NavigateTo(typeof(OtherViewModel));
            // The state is changed after leaving the first view, so GoBack must restore the state
            // saved on navigating away, not the current one.
            first.State = new State();
            Assert.True(navigation.CanGoBack());

            navigation.GoBack();
            this.fixture.Resolve<IMessengerService>().Unregister(this);
            Assert.Equal(typeof(ViewModel), navigation.CurrentView);
            Assert.Same(firstState, first.State);
            Assert.Equal(new object[] { first, this.fixture.Resolve<OtherViewModel>(), first }, shown);
            // After going back, the history is empty again.
            Assert.False(navigation.CanGoBack());
        }

        /// <summary>
        /// Empty type, so states are compared only by reference.
        /// </summary>
        public class State : IViewState
        {
        }

        /// <summary>
        /// GetState hands out the stored state and Restore puts one back, which lets the test see
        /// which state navigation restored.
        /// </summary>
        public class ViewModel : IViewModel
        {
            public IViewState State { get; set; }

            public IViewState GetState() => this.State;

            public void Restore(IViewState state) => this.State = state;
        }

        public class OtherViewModel : ViewModel
        {
        }
    }
}
