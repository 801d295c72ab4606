/*
 * Exercises the dialog view models' commands and completion events directly, with a local
 * Translator that turns translation ids into their numbers, so a label shows which id it asked
 * for. The constructor reads UiProgram.Value so that IoC points at the program's container before
 * any command logs. The UI collection defined here turns parallelisation off, which keeps these
 * tests from running beside others that change the same static state. Each test subscribes to a
 * dialog's completion or close event and counts or records what it raises.
 */
namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Autofac;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Common.Shared;
    using JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Models;
    using JaltaVan.Mix2WinNext.Services.Implementations;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;
    using Xunit;

    /// <summary>
    /// Every class tagged Collection("UI") shares this definition, so those classes run one after
    /// another and never in parallel.
    /// </summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection
    {
    }

    /// <summary>
    /// The dialog view models' command logic. Commands log through IoC, so IoC is pointed at the program's container
    /// (its logger writes into the logs database); the collection runs alone because IoC is static.
    /// </summary>
    [Collection("UI")]
    public class DialogViewModelTests
    {
        /// <summary>
        /// One Translator per test instance; it keeps no state.
        /// </summary>
        private readonly Translator localization = new Translator();

        public DialogViewModelTests()
        {
            _ = UiProgram.Value; // points IoC at the program's container
        }

        [Fact]
        public void MessageBoxOffersOnlyTheButtonsAskedForAndAnswersWithThePressedOne()
        {
            // okTranslationId 7 makes the Ok label read "7" through the Translator once Ok is
            // offered.
            var dialog = new DialogViewModel(this.localization, okTranslationId: 7) { MessageBoxButtons = MessageBoxButtons.YesNo };
            var answers = new List<MessageBoxResult>();
            dialog.OnMessageBoxCompleted += (result, viewModel) => answers.Add(result);

            // With YesNo buttons, Ok and Cancel are null, not merely disabled.
            Assert.Null(dialog.OkCommand);
            Assert.Null(dialog.CancelCommand);
            dialog.YesCommand.Execute(null);
            dialog.NoCommand.Execute(null);
            // AbortDialog reports Abort through the same event as the button commands, so the
            // three answers arrive in the order they were given.
            dialog.AbortDialog();

            Assert.Equal(new List<MessageBoxResult> { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Abort }, answers);
            // Changing the buttons afterwards rebuilds the commands: Ok now exists with the label
            // from okTranslationId, and Cancel has the CANCEL translation.
            dialog.MessageBoxButtons = MessageBoxButtons.OkCancel;
            Assert.Equal("7", dialog.OkCommand.Label);
            Assert.Equal(this.localization.Translate(Translations.CANCEL), dialog.CancelCommand.Label);
        }

        [Fact]
        public void AntiCounterfeitCodesAreCheckedPerColorantByTheProgramsValidator()
        {
            // Builds a refill container for one canister whose colorant has the given id and the
            // name "C" plus the id; the other arguments are fixed.
            RefillCanisterContainer Refill(int colorantId) => new RefillCanisterContainer(
                new CombinedCanister(new CfgCanisterColorant { ColorantId = colorantId, CfgColorant = new CfgColorant { ColorantName = "C" + colorantId } }, null), 500, true, null);
            var canisters = new[] { Refill(657), Refill(226) };
            var dialog = new AntiCounterfitDialogViewModel(canisters, this.localization, UiProgram.Value.Resolve<IAntiColorantCounterfitValidator>());

            // Both codes are set to the same value; only the first is expected to become valid, so
            // the dialog as a whole stays invalid.
            dialog.Codes[0].AntiCounterfitCode = "ABCDE"; // a code of colorant 657
            dialog.Codes[1].AntiCounterfitCode = "ABCDE";
            // Validation finishes asynchronously, so the test spins for up to ten seconds rather
            // than asserting at once.
            Assert.True(SpinWait.SpinUntil(() => dialog.Codes[0].IsValid, 10000));
            Assert.False(dialog.IsValid);

            dialog.Codes[1].AntiCounterfitCode = "12345"; // a code of colorant 226
            Assert.True(SpinWait.SpinUntil(() => dialog.IsValid, 10000));
            // After Ok, GetRefillCanisterContainers is expected to return the codes in the order
            // the canisters were given.
            dialog.OkCommand.Execute(null);
            Assert.Equal(new[] { "ABCDE", "12345" }, dialog.GetRefillCanisterContainers().Select(c => c.AntiCounterfitCode));
        }

        [Fact]
        public void EditScheduleClosesOnlyWithAValidScheduleAndSwitchesMonthlyKinds()
        {
            // Hour 25 is out of range, so the first Ok must not close the dialog; Hour 23 with
            // Interval 0 must not close it either, and only Interval 2 does. The dialog edits this
            // same instance, so changes to schedule reach it without being passed again.
            var schedule = new CfgSchedule { ScheduleType = ScheduleType.Daily, Hour = 25, Minute = 0, DayOfMonth = 1, Interval = 1 };
            var dialog = new EditScheduleDialogViewModel(this.localization, null, schedule);
            var closed = 0;
            dialog.OnDialogCompleted += (sender, e) => closed++;

            dialog.OkCommand.Execute(null);
            schedule.Hour = 23;
            schedule.Interval = 0;
            dialog.OkCommand.Execute(null);
            Assert.Equal(0, closed);
            schedule.Interval = 2;
            dialog.OkCommand.Execute(null);
            Assert.Equal(1, closed);

            // MonthlySchedule picks MonthlyDay at first; once DayOccurenceOfMonthSchedule is set,
            // setting MonthlySchedule again gives MonthlyWeekday.
            dialog.MonthlySchedule = true;
            Assert.Equal(ScheduleType.MonthlyDay, schedule.ScheduleType);
            dialog.DayOccurenceOfMonthSchedule = true;
            dialog.MonthlySchedule = true;
            Assert.Equal(ScheduleType.MonthlyWeekday, schedule.ScheduleType);
            // Index 3 maps to Wednesday, which is DayOfWeek value 3.
            dialog.SelectedDayOfWeek = dialog.DayOfWeeks[3];
            Assert.Equal(DayOfWeek.Wednesday, schedule.DayOfWeek);
        }

        [Fact]
        public void EnterTextGivesTheTextOnOkAndNothingOnCancel()
        {
            var dialog = new EnterTextViewModel("title", "description", "RAL 9010", this.localization);
            var given = new List<string>();
            // The handler reads SelectedOrEnteredItem when the event fires, so the list shows what
            // each command left there: the initial text after Ok, and null after Cancel.
            dialog.OnDialogCompleted += (sender, e) => given.Add(dialog.SelectedOrEnteredItem);

            dialog.OkCommand.Execute(null);
            dialog.CancelCommand.Execute(null);

            Assert.Equal(new[] { "RAL 9010", null }, given);
        }

        [Fact]
        public void GdprConsentIsRecordedOnlyOnceTheCustomerIsInformed()
        {
            var customer = new Customer();
            var dialog = new GdprConsentDialogViewModel(this.localization, null, customer);
            var closed = 0;
            dialog.OnDialogCompleted += (sender, e) => closed++;

            // Ok is disabled until IsGdprInformed is set, and executing it anyway neither records
            // consent nor closes the dialog.
            Assert.False(dialog.OkCommand.CanExecute(null));
            dialog.OkCommand.Execute(null);
            Assert.Null(customer.GdprConsent);

            dialog.IsGdprInformed = true;
            dialog.OkCommand.Execute(null);
            Assert.Equal(1, closed);
            // Consent is stamped in UTC within the last minute.
            Assert.InRange(customer.GdprConsent.Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }

        [Fact]
        public void ScanCanClosesOnTheExpectedBarcodeAndWarnsOnOthers()
        {
            var dialog = new ScanCanDialogViewModel("4006381333931", this.localization);
            var closed = 0;
            dialog.OnClosed += (sender, e) => closed++;

            // A barcode other than the expected one sets the not-found error, keeps the dialog
            // open and leaves Continue disabled.
            dialog.Barcode = "4006381333948";
            Assert.Equal(this.localization.Translate(Translations.SCANNEDCODENOTFOUND), dialog.ErrorDescription);
            Assert.Equal(0, closed);
            Assert.False(dialog.ContinueCommand.CanExecute(null));

            // The expected barcode closes the dialog at once and marks the scan successful; Cancel
            // afterwards clears that flag.
            dialog.Barcode = "4006381333931";
            Assert.Equal(1, closed);
            Assert.True(dialog.CanIsScannedSuccessFully);

            dialog.CancelCommand.Execute(null);
            Assert.False(dialog.CanIsScannedSuccessFully);

            // With "12345" as both the expected and the scanned barcode, the dialog warns that the
            // code is invalid, enables Continue, and does not count the scan as successful.
            var invalid = new ScanCanDialogViewModel("12345", this.localization);
            invalid.Barcode = "12345";
            Assert.Equal(this.localization.Translate(Translations.WARNSCANNEDCODEINVALID), invalid.ErrorDescription);
            Assert.True(invalid.ContinueCommand.CanExecute(null));
            Assert.False(invalid.CanIsScannedSuccessFully);
        }

        [Fact]
        public void LicenceExpiredStaysOpenUntilTheLicenceIsRenewed()
        {
            // A fresh MessengerService rather than the container's, so only this dialog hears the
            // updates sent here.
            var messenger = new MessengerService();
            var dialog = new LicenseExpiredDialogViewModel(messenger);
            var closed = 0;
            dialog.OnClosed += (sender, e) => closed++;

            // An expired update does not close the dialog, and after Cancel it still reports
            // IsExpired.
            messenger.Send(new LicenseUpdate { IsExpired = true });
            Assert.Equal(0, closed);
            dialog.Cancel();
            Assert.True(dialog.IsExpired);

            messenger.Send(new LicenseUpdate { IsExpired = false });
            // After the renewal update the close count stands at 2 and IsExpired is false; the
            // count includes any close raised by the earlier Cancel.
            Assert.Equal(2, closed);
            Assert.False(dialog.IsExpired);
        }

        /// <summary>Translates an id to its number, so the labels show which translation was asked for.</summary>
        private class Translator : ILocalizationService
        {
            /// <summary>
            /// Ids come back as their decimal text, so a label of "7" means translation id 7 was
            /// asked for.
            /// </summary>
            public string Translate(long id) => id.ToString();

            public string Translate(string txt) => txt;

            public void Reload()
            {
            }

            public void SwitchTo(string langISOCode)
            {
            }

            public string GetCurrentLanguage() => "en";
        }
    }
}
