/*
 * A bindable message-box view model. The caller picks buttons by setting MessageBoxButtons as a
 * flag set. Each button's command property returns a lazily created NamedRelayCommand only when
 * its flag is set and its localized label is non-empty; otherwise it returns null. Executing any
 * command stores the matching MessageBoxResult and raises OnMessageBoxCompleted with this
 * instance. Cancellation through ICancellable takes the same path as the Cancel button. All labels
 * are translated once, in the constructor.
 */
using System;
using System.ComponentModel;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;
using JetBrains.Annotations;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    [UsedImplicitly]
    public class DialogViewModel : ViewModelBase, ICancellable
    {
        #region Factory

        /// <summary>
        /// The parameters correspond to the optional translation ids of the second constructor,
        /// which override only the OK and Cancel labels.
        /// </summary>
        public delegate DialogViewModel Factory(long? okTranslationId = null, long? cancelTranslationId = null);

        #endregion

        /// <summary>
        /// Passes both the chosen result and the dialog that produced it, so a single handler can
        /// tell which dialog completed.
        /// </summary>
        public delegate void MessageCommandDelegate(MessageBoxResult result, DialogViewModel viewModal);

        private MessageBoxIcon _messageBoxIcon;
        private string _title;
        private string _description;
        private string _ok;
        private string _cancel;
        private string _yes;
        private string _no;
        private string _retry;
        private string _abort;
        private string _quit;
        private string _logout;
        private INamedRelayCommand _cmdCancel;
        private INamedRelayCommand _cmdOK;
        private INamedRelayCommand _cmdYes;
        private INamedRelayCommand _cmdNo;
        private INamedRelayCommand _cmdRetry;
        private INamedRelayCommand _cmdAbort;
        private INamedRelayCommand _cmdLogout;
        private INamedRelayCommand _cmdQuit;
        private MessageBoxButtons _buttons;

        /// <summary>
        /// Every label is translated here with the service's language at construction time. Title
        /// and Description stay literal placeholders until assigned. The icon defaults to
        /// Information.
        /// </summary>
        public DialogViewModel(ILocalizationService localization)
        {
            _messageBoxIcon = MessageBoxIcon.Information;
            _ok = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.OK);
            _cancel = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.CANCEL);
            _yes = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.YES);
            _no = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.NO);
            _retry = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.RETRY);
            _abort = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.ABORT);
            _logout = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.LOGOUT);
            _quit = localization.Translate(JaltaVan.Mix2WinNext.Common.Translations.QUIT);
            _title = "Title";
            _description = "Description";
        }

        /// <summary>
        /// Runs the basic constructor first, then replaces only the labels whose ids are given. For
        /// example, passing just cancelTranslationId leaves OK as the default OK translation and
        /// swaps only the Cancel text.
        /// </summary>
        public DialogViewModel(ILocalizationService localization, long? okTranslationId = null, long? cancelTranslationId = null)
            : this(localization)
        {
            _ok = okTranslationId.HasValue ? localization.Translate(okTranslationId.Value) : _ok;
            _cancel = cancelTranslationId.HasValue ? localization.Translate(cancelTranslationId.Value) : _cancel;
        }


        public MessageBoxIcon MessageBoxIcon
        {
            get { return _messageBoxIcon; }
            set { _messageBoxIcon = value; RaisePropertyChanged("MessageBoxIcon"); }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; RaisePropertyChanged("Description"); }
        }

        /// <summary>
        /// Changing a label does not raise a change for its command property. A command already
        /// created keeps the label string it was built with. Setting a label to empty only hides
        /// its command once MessageBoxButtons is assigned again.
        /// </summary>
        public string Ok
        {
            get { return _ok; }
            set { _ok = value; RaisePropertyChanged("Ok"); }
        }
        public string Cancel
        {
            get { return _cancel; }
            set { _cancel = value; RaisePropertyChanged("Cancel"); }
        }
        public string Yes
        {
            get { return _yes; }
            set { _yes = value; RaisePropertyChanged("Yes"); }
        }
        public string No
        {
            get { return _no; }
            set { _no = value; RaisePropertyChanged("No"); }
        }
        public string Retry
        {
            get { return _retry; }
            set { _retry = value; RaisePropertyChanged("Retry"); }
        }
        public string Abort
        {
            get { return _abort; }
            set { _abort = value; RaisePropertyChanged("Abort"); }
        }
        public string Quit
        {
            get { return _quit; }
            set { _quit = value; RaisePropertyChanged("Quit"); }
        }
        public string Logout
        {
            get { return _logout; }
            set { _logout = value; RaisePropertyChanged("Logout"); }
        }

        /// <summary>
        /// Returns null when Cancel is not in the flag set or its label is empty; otherwise it
        /// builds the command once and reuses it. For example, with Ok | Cancel set, OkCommand and
        /// CancelCommand both return commands while YesCommand returns null.
        /// </summary>
        public INamedRelayCommand CancelCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Cancel) != MessageBoxButtons.Cancel)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_cancel))
                {
                    return null;
                }

                // The cached instance outlives flag changes, so removing and re-adding Cancel
                // yields the same command object with its original label.
                return _cmdCancel ?? (_cmdCancel = new NamedRelayCommand(Cancel, DoCancelCommand, CanCancelCommand, System.Windows.Input.Key.Escape));
            }
        }

        private void DoCancelCommand()
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        /// <summary>
        /// Explicit implementation, because the class already has a Cancel label property. This
        /// reports a Cancel result even when the Cancel button is not in the flag set.
        /// </summary>
        void ICancellable.Cancel()
        {
            DoCancelCommand();
        }

        /// <summary>
        /// Re-checks the flag on each query, since a cached command can outlive a change to
        /// MessageBoxButtons that drops Cancel.
        /// </summary>
        private bool CanCancelCommand()
        {
            return (_buttons & MessageBoxButtons.Cancel) == MessageBoxButtons.Cancel;
        }

        public INamedRelayCommand OkCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Ok) != MessageBoxButtons.Ok)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_ok))
                {
                    return null;
                }

                // OK, Yes and Retry all bind Return, while Cancel, No and Abort all bind Escape.
                // With Yes | No | Cancel, two visible commands share Escape, and which one fires
                // depends on the view.
                return _cmdOK ?? (_cmdOK = new NamedRelayCommand(Ok, DoOkCommand, CanOkCommand, System.Windows.Input.Key.Return));
            }
        }

        private void DoOkCommand()
        {
            MessageBoxResult = MessageBoxResult.Ok;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanOkCommand()
        {
            return (_buttons & MessageBoxButtons.Ok) == MessageBoxButtons.Ok;
        }

        public INamedRelayCommand YesCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Yes) != MessageBoxButtons.Yes)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_yes))
                {
                    return null;
                }

                return _cmdYes ?? (_cmdYes = new NamedRelayCommand(Yes, DoYesCommand, CanYesCommand, System.Windows.Input.Key.Return));
            }
        }

        private void DoYesCommand()
        {
            MessageBoxResult = MessageBoxResult.Yes;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanYesCommand()
        {
            return (_buttons & MessageBoxButtons.Yes) == MessageBoxButtons.Yes;
        }

        public INamedRelayCommand NoCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.No) != MessageBoxButtons.No)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_no))
                {
                    return null;
                }

                return _cmdNo ?? (_cmdNo = new NamedRelayCommand(No, DoNoCommand, CanNoCommand, System.Windows.Input.Key.Escape));
            }
        }

        private void DoNoCommand()
        {
            MessageBoxResult = MessageBoxResult.No;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanNoCommand()
        {
            return (_buttons & MessageBoxButtons.No) == MessageBoxButtons.No;
        }

        public INamedRelayCommand RetryCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Retry) != MessageBoxButtons.Retry)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_retry))
                {
                    return null;
                }

                return _cmdRetry ?? (_cmdRetry = new NamedRelayCommand(Retry, DoRetryCommand, CanRetryCommand, System.Windows.Input.Key.Return));
            }
        }

        private void DoRetryCommand()
        {
            MessageBoxResult = MessageBoxResult.Retry;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanRetryCommand()
        {
            return (_buttons & MessageBoxButtons.Retry) == MessageBoxButtons.Retry;
        }

        public INamedRelayCommand AbortCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Abort) != MessageBoxButtons.Abort)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_abort))
                {
                    return null;
                }

                // Uses the public AbortDialog rather than a private handler, so aborting in code
                // and pressing the button produce the same result and event.
                return _cmdAbort ?? (_cmdAbort = new NamedRelayCommand(Abort, AbortDialog, CanAbortCommand, System.Windows.Input.Key.Escape));
            }
        }

        private bool CanAbortCommand()
        {
            return (_buttons & MessageBoxButtons.Abort) == MessageBoxButtons.Abort;
        }

        public INamedRelayCommand LogoutCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Logout) != MessageBoxButtons.Logout)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_logout))
                {
                    return null;
                }

                // Logout is bound to F10 and Quit to F9, so these do not collide with the Return
                // and Escape buttons.
                return _cmdLogout ?? (_cmdLogout = new NamedRelayCommand(Logout, DoLogoutCommand, CanLogoutCommand, System.Windows.Input.Key.F10));
            }
        }

        private void DoLogoutCommand()
        {
            MessageBoxResult = MessageBoxResult.Logout;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanLogoutCommand()
        {
            return (_buttons & MessageBoxButtons.Logout) == MessageBoxButtons.Logout;
        }

        public INamedRelayCommand QuitCommand
        {
            get
            {
                if ((_buttons & MessageBoxButtons.Quit) != MessageBoxButtons.Quit)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(_quit))
                {
                    return null;
                }

                return _cmdQuit ?? (_cmdQuit = new NamedRelayCommand(Quit, DoQuitCommand, CanQuitCommand, System.Windows.Input.Key.F9));
            }
        }

        private void DoQuitCommand()
        {
            MessageBoxResult = MessageBoxResult.Quit;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }

        private bool CanQuitCommand()
        {
            return (_buttons & MessageBoxButtons.Quit) == MessageBoxButtons.Quit;
        }

        public TimeSpan Timeout { get; set; }

        public DateTime Shown { get; set; }

        /// <summary>
        /// Raised synchronously after MessageBoxResult is set, so handlers can read either the
        /// argument or the property. It fires again if another command runs later.
        /// </summary>
        public event MessageCommandDelegate OnMessageBoxCompleted;

        /// <summary>
        /// The setter raises a change for every command property because each getter depends on
        /// _buttons. Without these notifications the view would keep showing the previous set of
        /// buttons.
        /// </summary>
        public MessageBoxButtons MessageBoxButtons
        {
            get { return _buttons; }
            set
            {
                _buttons = value;
                RaisePropertyChanged("CancelCommand");
                RaisePropertyChanged("OkCommand");
                RaisePropertyChanged("YesCommand");
                RaisePropertyChanged("NoCommand");
                RaisePropertyChanged("RetryCommand");
                RaisePropertyChanged("AbortCommand");
                RaisePropertyChanged("QuitCommand");
                RaisePropertyChanged("LogoutCommand");
                RaisePropertyChanged("MessageBoxButtons");
            }
        }

        /// <summary>
        /// Holds the last chosen result. It keeps its default until a command or AbortDialog runs
        /// and is not reset between uses.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; }

        [UsedImplicitly]
        public void AbortDialog()
        {
            MessageBoxResult = MessageBoxResult.Abort;
            OnMessageBoxCompleted?.Invoke(MessageBoxResult, this);
        }
    }
}
