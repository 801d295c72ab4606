/*
 * Shows dialogs on the WPF UI thread and lets callers await their outcome. Each show method sends
 * a dim message through the messenger, builds the dialog, binds it to the view model, registers it
 * and shows it. A completion event on the view model then closes and unregisters the dialog and
 * releases the waiting caller. The caller's side then sends an undim message and cleans up the
 * view model, which also unregisters it from the messenger. The registered list lets CloseAll
 * cancel or close every open dialog at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.TopMenu;
using JaltaVan.Mix2WinNext.UI.Shared.Controls;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;

using GalaSoft.MvvmLight;

using MessageBoxResult = JaltaVan.Mix2WinNext.Services.Contracts.Interfaces.MessageBoxResult;

namespace JaltaVan.Mix2WinNext.UI.Shared.Dialogs
{
    public class MessageBoxDialogServiceBase
    {
        /// <summary>
        /// Open dialogs in the order they were shown; the register and unregister methods change it
        /// under a lock on the list itself, and derived classes see it read-only through Dialogs.
        /// </summary>
        private readonly List<Dialog> _dialogs;

        protected readonly IMessengerService Messenger;
        protected readonly IBusyIndicatorMessage BusyIndicatorMsg;
        protected readonly ReadOnlyCollection<Dialog> Dialogs;

        /// <summary>
        /// Resolved from the current application on each access, so it needs a running WPF
        /// Application.
        /// </summary>
        protected Dispatcher Dispatcher => Application.Current.Dispatcher;

        protected MessageBoxDialogServiceBase(IMessengerService messenger, IBusyIndicatorMessage busyIndicatorMessage)
        {
            BusyIndicatorMsg = busyIndicatorMessage;
            Messenger = messenger;
            _dialogs = new List<Dialog>();
            Dialogs = new ReadOnlyCollection<Dialog>(_dialogs);
        }

        protected async Task<TResult> SelectOrEnterSomethingAsync<TResult, TDialog>(ISelectOrEnterSomething<TResult> viewModel) where TDialog : Dialog, new()
        {
            // Completed by the view model's completion handler on the UI thread; awaiting its task
            // carries that event back to the caller.
            var dialogOpened = new TaskCompletionSource<TResult>();

            // Queued rather than run inline, so the method goes straight on to awaiting the
            // completion source.
            Execute.BeginOnUIThread(
                async () =>
                    {
                        await Messenger.SendAsync(BusyIndicatorMsg.DimGraphicalUserInterface(true));

                        var dialog = new TDialog();
                        dialog.DataContext = viewModel;
                        // Reads the selection, closes and unregisters the dialog, then completes
                        // the task, which resumes the awaiting caller.
                        viewModel.OnDialogCompleted += (sender, e) =>
                            {
                                var selectedItem = viewModel.SelectedOrEnteredItem;
                                dialog.Close();
                                UnregisterDialog(dialog);
                                dialogOpened.SetResult(selectedItem);
                            };
                        
                        RegisterDialog(dialog);
                        dialog.Show();
                    });

            var result = await dialogOpened.Task;
            await Messenger.SendAsync(BusyIndicatorMsg.UnDimGraphicalUserInterface());
            CleanUpViewModel(viewModel);

            return result;
        }

        protected async Task<MessageBoxResult> ShowDialogAsync(
            DialogViewModel viewModel,
            Func<Dialog> construct,
            MessageBoxButtons buttons,
            string title,
            string description,
            TimeSpan? timeout = null)
        {
            viewModel.MessageBoxButtons = buttons;
            viewModel.Title = title;
            viewModel.Description = description;
            // Without a timeout the view model receives TimeSpan.MinValue, while the overload
            // below gets the original null and waits indefinitely.
            viewModel.Timeout = timeout ?? TimeSpan.MinValue;
            viewModel.Shown = DateTime.Now;

            return await ShowDialogAsync(viewModel, construct, timeout); 
        }

        protected async Task<MessageBoxResult> ShowDialogAsync(DialogViewModel viewModel, Func<Dialog> construct, TimeSpan? timeout = null)
        {
            // Stays Ok unless the completion handler assigns the result the view model reports,
            // for example when the wait times out first.
            var result = MessageBoxResult.Ok;
            // A wait handle rather than a task source, so the wait can stop after a timeout.
            var dialogCompleted = new AutoResetEvent(false);

            Execute.BeginOnUIThread(
                async () =>
                    {
                await Messenger.SendAsync(BusyIndicatorMsg.DimGraphicalUserInterface(true));

                        var dialog = construct();
                        dialog.DataContext = viewModel;
                        viewModel.OnMessageBoxCompleted += (r, m) =>
                            {
                                result = r;
                                dialog.Close();
                                UnregisterDialog(dialog);
                                dialogCompleted.Set();
                            };

                        RegisterDialog(dialog);
                        dialog.Show();
                    });

            // -1 makes WaitOne wait forever; a timeout of 2.5 seconds becomes 2500 ms, and one too
            // large for an int keeps -1.
            var timeoutInMs = -1;
            if (timeout != null && timeout.Value.TotalMilliseconds < int.MaxValue)
            {
                timeoutInMs = (int)timeout.Value.TotalMilliseconds;
            }

            // The blocking wait runs on a thread-pool thread, so neither the caller nor the UI
            // thread is blocked by it.
            var dialogResult = await Task.Run(() => dialogCompleted.WaitOne(timeoutInMs));

            // False means the timeout elapsed before the view model reported completion;
            // AbortDialog is then called, and the returned value is whatever result holds at that
            // point.
            if (!dialogResult)
            {
                viewModel.AbortDialog();
            }

            await Messenger.SendAsync(BusyIndicatorMsg.UnDimGraphicalUserInterface());
            CleanUpViewModel(viewModel);

            return result;
        }

        /// <summary>
        /// Like SelectOrEnterSomethingAsync but with no result: the task finishes when the view
        /// model raises OnDialogCompleted.
        /// </summary>
        protected async Task ShowDialogAsync<TDialog>(IDialog viewModel) 
            where TDialog : Dialog, new()
        {
            var dialogCompleted = new TaskCompletionSource<object>();

            Execute.BeginOnUIThread(
                async () =>
                {
                    await Messenger.SendAsync(BusyIndicatorMsg.DimGraphicalUserInterface(true));

                    var dialog = new TDialog();
                    dialog.DataContext = viewModel;
                    viewModel.OnDialogCompleted += (sender, e) =>
                    {
                        dialog.Close();
                        UnregisterDialog(dialog);
                        dialogCompleted.SetResult(null);
                    };

                    RegisterDialog(dialog);
                    dialog.Show();
                });

            await dialogCompleted.Task;
            await Messenger.SendAsync(BusyIndicatorMsg.UnDimGraphicalUserInterface());
            CleanUpViewModel(viewModel);
        }

        protected void RegisterDialog(Dialog dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Add(dialog);
            }
        }

        protected void UnregisterDialog(Dialog dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Remove(dialog);
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread and walks the list from the end, so removing the
        /// current entry does not shift the ones still to visit.
        /// </summary>
        public void CloseAll()
        {
            Execute.OnUIThread(
                () =>
                    {
                        // Close each dialog (loop through the list in reverse order).
                        for (var i = _dialogs.Count - 1; i >= 0; i--)
                        {
                            var dialog = _dialogs[i];
                            var viewModel = dialog.DataContext;

                            // Cancellable view models only get Cancel and their dialog is left in
                            // place here; all other dialogs are closed and removed directly.
                            var cancellable = viewModel as ICancellable;
                            if (cancellable != null)
                            {
                                cancellable.Cancel();
                            }
                            else
                            {
                                dialog.Close();
                                _dialogs.Remove(dialog);
                            }

                            // Runs for every dialog whose data context implements ICleanup,
                            // whichever branch was taken.
                            CleanUpViewModel(viewModel as ICleanup);
                        }

                        // Sent once, after all dialogs are handled.
                        Messenger.BeginSend(BusyIndicatorMsg.HideSpinnerAndUnDimGui());
                    });
        }

        /// <summary>
        /// Null is ignored, so a view model that does not implement ICleanup can be passed;
        /// otherwise it is cleaned up and detached from the messenger.
        /// </summary>
        protected void CleanUpViewModel(ICleanup viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            viewModel.Cleanup();
            Messenger.Unregister(viewModel);
        }
    }
}
