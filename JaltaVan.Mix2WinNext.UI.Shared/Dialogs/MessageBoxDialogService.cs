/*
 * Opens message boxes and specific dialogs in Dialog windows, using the base class's showing
 * machinery. Each public method builds a view model through an injected factory delegate and sets
 * any extra fields. It then hands the view model to a base method (ShowDialogAsync or
 * SelectOrEnterSomethingAsync) or to ShowUntilClosedAsync. Where a result is needed, it is read
 * from the view model after the returned task completes. ShowUntilClosedAsync covers view models
 * that signal completion only through an OnClosed event. It creates the window on the UI thread,
 * dims the interface while the window is open and completes when the event fires.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Common.Models;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;
using JaltaVan.Mix2WinNext.UI.Shared.Controls;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;

using CSharpFunctionalExtensions;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.UI.Shared.Dialogs
{
    /// <summary>
    /// Shows the message boxes and the dialogs whose view models the program has, each in a <see cref="Dialog"/> window.
    /// </summary>
    public class MessageBoxDialogService : MessageBoxDialogServiceBase, IMessageBoxDialogService
    {
        /// <summary>
        /// Factory delegates, one per dialog view model, so each call gets a fresh view model built
        /// with the arguments the method passes in.
        /// </summary>
        private readonly DialogViewModel.Factory _dialogFactory;
        private readonly ImageDialogViewModel.Factory _imageDialogFactory;
        private readonly EnterTextViewModel.Factory _enterTextFactory;
        private readonly LicenseExpiredDialogViewModel.Factory _licenseExpiredFactory;
        private readonly ScanCanDialogViewModel.Factory _scanCanFactory;
        private readonly UpdatedBrandsDialogViewModel.Factory _updatedBrandsFactory;
        private readonly AntiCounterfitDialogViewModel.Factory _antiCounterfitFactory;
        private readonly GdprConsentDialogViewModel.Factory _gdprConsentFactory;
        private readonly GdprStatementDialogViewModel.Factory _gdprStatementFactory;
        private readonly EditScheduleDialogViewModel.Factory _editScheduleFactory;

        public MessageBoxDialogService(
            IMessengerService messenger,
            IBusyIndicatorMessage busyIndicatorMessage,
            DialogViewModel.Factory dialogFactory,
            ImageDialogViewModel.Factory imageDialogFactory,
            EnterTextViewModel.Factory enterTextFactory,
            LicenseExpiredDialogViewModel.Factory licenseExpiredFactory,
            ScanCanDialogViewModel.Factory scanCanFactory,
            UpdatedBrandsDialogViewModel.Factory updatedBrandsFactory,
            AntiCounterfitDialogViewModel.Factory antiCounterfitFactory,
            GdprConsentDialogViewModel.Factory gdprConsentFactory,
            GdprStatementDialogViewModel.Factory gdprStatementFactory,
            EditScheduleDialogViewModel.Factory editScheduleFactory)
            : base(messenger, busyIndicatorMessage)
        {
            _dialogFactory = dialogFactory;
            _imageDialogFactory = imageDialogFactory;
            _enterTextFactory = enterTextFactory;
            _licenseExpiredFactory = licenseExpiredFactory;
            _scanCanFactory = scanCanFactory;
            _updatedBrandsFactory = updatedBrandsFactory;
            _antiCounterfitFactory = antiCounterfitFactory;
            _gdprConsentFactory = gdprConsentFactory;
            _gdprStatementFactory = gdprStatementFactory;
            _editScheduleFactory = editScheduleFactory;
        }

        /// <summary>
        /// Convenience overload that passes null for both button translation ids to the full
        /// overload.
        /// </summary>
        public Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null)
        {
            return ShowAsync(icon, buttons, null, null, title, description, timeout);
        }

        public Task<MessageBoxResult> ShowAsync(MessageBoxIcon icon, MessageBoxButtons buttons, long? okTranslationId, long? cancelTranslationId, string title, string description, TimeSpan? timeout = null)
        {
            // The translation ids go to the factory; the icon is set afterwards because the
            // factory takes only the ids.
            var viewModel = _dialogFactory(okTranslationId, cancelTranslationId);
            viewModel.MessageBoxIcon = icon;
            // A window factory is passed rather than a window, so a new Dialog is made each time
            // the lambda runs.
            return ShowDialogAsync(viewModel, () => new Dialog(), buttons, title, description, timeout);
        }

        public Task<MessageBoxResult> ShowAsync(string image, MessageBoxButtons buttons, string title, string description, TimeSpan? timeout = null)
        {
            var viewModel = _imageDialogFactory();
            viewModel.Image = image;
            return ShowDialogAsync(viewModel, () => new Dialog(), buttons, title, description, timeout);
        }

        public Task ShowAsync(object viewModel)
        {
            // The cast throws InvalidCastException when the object is not an IDialog, before
            // anything is shown.
            return ShowDialogAsync<Dialog>((IDialog)viewModel);
        }

        public Task<string> ShowEnterTextAsync(string title, string description, string defaultText)
        {
            // SelectOrEnterSomethingAsync completes with the text as the task's string result.
            return SelectOrEnterSomethingAsync<string, Dialog>(_enterTextFactory(title, description, defaultText));
        }

        public async Task<bool> ShowLicenseExpiredDialogAsync()
        {
            var viewModel = _licenseExpiredFactory();
            // The view model exposes its own OnClosed event, so this lambda lets
            // ShowUntilClosedAsync subscribe without knowing the view model's type.
            await ShowUntilClosedAsync(viewModel, handler => viewModel.OnClosed += handler).ConfigureAwait(false);
            // Read only after the dialog has closed; true means the license is not expired.
            return !viewModel.IsExpired;
        }

        public async Task<bool> ShowScanCanDialogAsync(string barcode)
        {
            var viewModel = _scanCanFactory(barcode);
            await ShowUntilClosedAsync(viewModel, handler => viewModel.OnClosed += handler).ConfigureAwait(false);
            // Read after OnClosed has fired, so it reflects what happened while the dialog was
            // open.
            return viewModel.CanIsScannedSuccessFully;
        }

        public void ShowUpdatedBrandsDialog()
        {
            // The returned task is not awaited, so this method returns while the dialog may still
            // be open.
            ShowDialogAsync(_updatedBrandsFactory(), () => new Dialog());
        }

        public async Task<IEnumerable<IRefillCanisterContainer>> ShowEnterAntiCounterfitDialogAsync(IEnumerable<IRefillCanisterContainer> canisters)
        {
            var viewModel = _antiCounterfitFactory(canisters);
            await ShowDialogAsync<Dialog>(viewModel).ConfigureAwait(false);
            // Read from the view model only after the dialog task completes, so the canisters are
            // in the state the dialog left them.
            return viewModel.GetRefillCanisterContainers();
        }

        public Task ShowGdprConsentDialogAsync(Customer customer)
        {
            return ShowDialogAsync<Dialog>(_gdprConsentFactory(customer));
        }

        public Task ShowGdprStatementDialogAsync()
        {
            return ShowDialogAsync<Dialog>(_gdprStatementFactory());
        }

        public Task EditScheduleDialogAsync(CfgSchedule schedule)
        {
            return ShowDialogAsync<Dialog>(_editScheduleFactory(schedule));
        }

        #region Dialogs whose view models the first commit does not hold

        public Task<CfgCanisterColorant> ShowSelectCanisterAsync(bool showAll = true) => throw NoViewModel();

        public Task<string> ShowEnterPasswordAsync() => throw NoViewModel();

        public Task ShowSelectUserLevelAndPasswordAsync() => throw NoViewModel();

        public Task<bool> ShowLoginAsync() => throw NoViewModel();

        public Task ShowSelectLanguageAsync() => throw NoViewModel();

        public Task<double> ShowSelectOpacityAsync() => throw NoViewModel();

        public Task<DispenseEntity> ShowDeliveryPromptAsync() => throw NoViewModel();

        public Task<OrderDeliveryCustomer> ShowSelectDeliveryAsync() => throw NoViewModel();

        public Task<SaveColorContext> ShowSaveColorAsync(DispenseEntity entity) => throw NoViewModel();

        public Task<Customer> ShowSelectCustomerDialogAsync(Customer entity) => throw NoViewModel();

        public Task<Customer> ShowAddCustomerAsync() => throw NoViewModel();

        public Task<TItem> ShowComboBoxDialogAsync<TItem>(string title, string description, TItem defaultValue, IEnumerable<TItem> options) => throw NoViewModel();

        public Task<MessageBoxResult> ShowIngredientDialogAsync(IEnumerable<DispenseColorant> colorants) => throw NoViewModel();

        public Task<ColorantSet> ShowSelectColorantsDialogAsync(ColorantSet initialSet) => throw NoViewModel();

        public Task<GlossLevel> ShowSelectGlossLevelDialogAsync() => throw NoViewModel();

        public Task<Result<double>> ShowLeftOverDetailsDialogAsync(Delivery delivery) => throw NoViewModel();

        public Task<Result<LeftOverUsage>> ShowUseLeftOverInstructionDialogAsync(LeftOver leftOver, IHistoryUdcpDispenseJob dispenseJob) => throw NoViewModel();

        private static NotSupportedException NoViewModel()
        {
            return new NotSupportedException("The first commit holds no view model for this dialog.");
        }

        #endregion

        /// <summary>
        /// Shows a dialog whose view model tells by its OnClosed event that it is done.
        /// </summary>
        private async Task ShowUntilClosedAsync(ICancellable viewModel, Action<DialogCommandDelegate> subscribe)
        {
            // Bridges the event-based close to an awaitable task; the result value itself is
            // unused.
            var closed = new TaskCompletionSource<object>();

            // BeginOnUIThread only queues the work, so the method does not wait here; it waits on
            // closed further down instead.
            Execute.BeginOnUIThread(
                async () =>
                {
                    // The interface is dimmed before the window appears and undimmed only after
                    // the window has closed.
                    await Messenger.SendAsync(BusyIndicatorMsg.DimGraphicalUserInterface(true));

                    var dialog = new Dialog { DataContext = viewModel };
                    // The close handler goes through Execute.OnUIThread because a WPF window must
                    // be closed on the thread that created it.
                    subscribe((sender, e) => Execute.OnUIThread(() =>
                    {
                        dialog.Close();
                        UnregisterDialog(dialog);
                        // TrySetResult rather than SetResult means a second OnClosed does not
                        // throw, since the task can complete only once.
                        closed.TrySetResult(null);
                    }));

                    // Registered before Show and unregistered in the close handler, so the
                    // registration spans the time the window is open.
                    RegisterDialog(dialog);
                    dialog.Show();
                });

            // ConfigureAwait(false) lets the undimming and cleanup below run on any thread, not
            // necessarily the UI thread.
            await closed.Task.ConfigureAwait(false);
            await Messenger.SendAsync(BusyIndicatorMsg.UnDimGraphicalUserInterface()).ConfigureAwait(false);
            // The as cast passes null when the view model does not implement ICleanup.
            CleanUpViewModel(viewModel as ICleanup);
        }
    }
}
