/*
 * Asks the user to scan or type a can's barcode and compares it with the barcode given at
 * construction. Each assignment to Barcode runs Validate, which leads to one of three outcomes. A
 * non-matching code shows a not-found message. An exact match that passes the EAN check closes the
 * dialog as successful. An exact match that fails the EAN check shows a warning and enables
 * Continue. Every close goes through SetValid, which records the outcome in
 * CanIsScannedSuccessfully and raises OnClosed.
 */
using System;
using GalaSoft.MvvmLight;
using JetBrains.Annotations;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    [UsedImplicitly]
    public class ScanCanDialogViewModel : ViewModelBase, ICancellable
    {
        public delegate ScanCanDialogViewModel Factory(string barcode);

        private readonly ILocalizationService _localizationService;
        private readonly string _expectedBarcode;
        private string _barCodeEntered;
        private string _errorDescription = String.Empty;
        private bool _continueEnabled;

        public ScanCanDialogViewModel(string barcode, ILocalizationService localizationService)
        {
            _expectedBarcode = barcode;
            _localizationService = localizationService;

            // Cancel (Escape) closes as unsuccessful. Continue needs Shift+Return and only
            // executes while ContinueEnabled is true, which Validate sets only for an exact match
            // that fails the EAN check.
            CancelCommand = new NamedRelayCommand(localizationService.Translate(JaltaVan.Mix2WinNext.Common.Translations.CANCEL), () => SetValid(false), key: Key.Escape);
            ContinueCommand = new NamedRelayCommand(localizationService.Translate(JaltaVan.Mix2WinNext.Common.Translations.CONTINUE), () => SetValid(true), () => ContinueEnabled, key: Key.Return, modifiers: ModifierKeys.Shift);
        }

        public INamedRelayCommand CancelCommand { get; }
        public INamedRelayCommand ContinueCommand { get; }
        public bool CanIsScannedSuccessFully { get; set; }
        public string ErrorDescription
        {
            get => _errorDescription;
            set
            {
                _errorDescription = value;
                RaisePropertyChanged("ErrorDescription");
            }

        }

        public string Barcode
        {
            get => _barCodeEntered;
            set
            {
                _barCodeEntered = value;
                Validate(value);
                RaisePropertyChanged("Barcode");
            }
        }

        public bool ContinueEnabled
        {
            get => _continueEnabled;
            set
            {
                _continueEnabled = value;
                RaisePropertyChanged("ContinueEnabled");
            }
        }

        private void Validate(string barcode)
        {
            // Disables Continue first, so a warning left from earlier input does not carry over to
            // a new value. Blank input clears the message without closing.
            ContinueEnabled = false;

            if (string.IsNullOrWhiteSpace(barcode))
            {
                ErrorDescription = String.Empty;
                return;
            }
            string message = _localizationService.Translate(JaltaVan.Mix2WinNext.Common.Translations.SCANNEDCODENOTFOUND);

            // The comparison is exact and case-sensitive. For example, if the expected code is X,
            // entering X with a failing EAN check gives the warning and Continue, while entering
            // anything else keeps the not-found message.
            if (barcode == _expectedBarcode)
            {
                if (!EanBarCode.IsValid(barcode))
                {
                    message = _localizationService.Translate(JaltaVan.Mix2WinNext.Common.Translations.WARNSCANNEDCODEINVALID);
                    ContinueEnabled = true;
                }
                else
                {
                    message = String.Empty;
                    // Closes immediately from inside the Barcode setter, before ErrorDescription
                    // is cleared and before the Barcode change notification is raised.
                    SetValid(true);
                }
            }
            ErrorDescription = message;
        }

        private void SetValid(bool isScannedSuccessfully)
        {
            CanIsScannedSuccessFully = isScannedSuccessfully;
            OnClosed?.Invoke(this, null);

        }
        public event DialogCommandDelegate OnClosed;

        public void Cancel()
        {
            SetValid(false);
        }
    }
}
