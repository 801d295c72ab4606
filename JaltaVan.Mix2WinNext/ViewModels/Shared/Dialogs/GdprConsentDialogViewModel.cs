using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// View model for GDPR consent dialog
    /// </summary>
    public class GdprConsentDialogViewModel : ViewModelBase, IDialog
    {
        private readonly ILocalizationService _localization;
        private readonly IMessageBoxDialogService _messageBoxDialogService;
        private readonly Customer _customer;

        /// <summary>
        /// The delegate for factory
        /// </summary>
        /// <param name="customer">The customer.</param>
        /// <returns>and instance of GdprConsentDialogViewModel.</returns>
        public delegate GdprConsentDialogViewModel Factory(Customer customer);

        /// <summary>
        /// Occurs when [on dialog completed].
        /// </summary>
        public event DialogCommandDelegate OnDialogCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="GdprConsentDialogViewModel"/> class.
        /// </summary>
        /// <param name="localization">The localization.</param>
        /// <param name="messageBoxDialogService">The message box dialog service.</param>
        /// <param name="customer">The customer.</param>
        public GdprConsentDialogViewModel(ILocalizationService localization, IMessageBoxDialogService messageBoxDialogService, Customer customer)
        {
            _localization = localization;
            _messageBoxDialogService = messageBoxDialogService;
            _customer = customer;
            // Ok is enabled only after the user confirms being informed. IsGdprInformed raises
            // CanExecuteChanged so the button re-enables.
            OkCommand = new NamedRelayCommand(_localization.Translate(Translations.OK), Ok, () => IsGdprInformed, Key.Return,
                ModifierKeys.None);
            CancelCommand = new NamedRelayCommand(_localization.Translate(Translations.CANCEL), Cancel, null, Key.Escape,
                ModifierKeys.None);
            ShowFullPrivacyStatementCommand = new NamedRelayCommand(_localization.Translate(Translations.FULLPRIVACYSTATEMENTLINK), DoShowFullPrivacyStatementCommand, null, Key.F,
                ModifierKeys.Alt);
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>The ok command.</value>
        public INamedRelayCommand OkCommand { get; }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        /// <value>The Cancel command.</value>
        public INamedRelayCommand CancelCommand { get; }

        /// <summary>
        /// Gets the ShowFullPrivacyStatement command.
        /// </summary>
        /// <value>The ShowFullPrivacyStatement command.</value>
        public INamedRelayCommand ShowFullPrivacyStatementCommand { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [Gdpr informed].
        /// </summary>
        /// <value><c>true</c> if [Gdpr informed]; otherwise, <c>false</c>.</value>
        public bool IsGdprInformed
        {
            get => _isGdprInformed;
            set
            {
                if (_isGdprInformed == value)
                {
                    return;
                }

                _isGdprInformed = value;
                RaisePropertyChanged(nameof(IsGdprInformed));
                // Without this call the Ok command would keep its old enabled state after the
                // checkbox changes.
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private async void DoShowFullPrivacyStatementCommand()
        {
            // ConfigureAwait(true) resumes on the captured UI context after the statement dialog
            // closes.
            await _messageBoxDialogService.ShowGdprStatementDialogAsync().ConfigureAwait(true);
        }



        private bool _isGdprInformed;

        /// <summary>
        /// Oks this instance.
        /// </summary>
        private void Ok()
        {
            // This repeats the CanExecute condition so consent is never stamped when Ok is invoked
            // directly.
            if (IsGdprInformed is false)
            {
                return;
            }

            // Consent is recorded as a UTC timestamp on the customer passed in. Cancel leaves the
            // customer unchanged.
            _customer.GdprConsent = DateTime.UtcNow;

            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc/>
        public void Cancel()
        {
            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }

    }

}
