using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces;
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// View model for GDPR statement dialog
    /// </summary>
    public class GdprStatementDialogViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// The factory takes no arguments, so the localization service and logger are supplied by
        /// whatever resolves this delegate.
        /// </summary>
        public delegate GdprStatementDialogViewModel Factory();

        private readonly ILocalizationService _localization;
        private readonly ILogger _logger;

        /// <summary>
        /// Occurs when [on dialog completed].
        /// </summary>
        public event DialogCommandDelegate OnDialogCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="GdprStatementDialogViewModel"/> class.
        /// </summary>  
        /// <param name="localization">The localization service.</param>
        /// <param name="logger">The logger.</param>
        public GdprStatementDialogViewModel(ILocalizationService localization, ILogger logger)
        {
            _localization = localization;
            _logger = logger;
            CloseCommand = new NamedRelayCommand(_localization.Translate(Translations.CLOSE), Cancel, null, Key.Escape, ModifierKeys.None);
            // The statement is read from the marketing folder under a fixed file name, so renaming
            // the file hides the statement.
            var fileName = Path.Combine(AppSettings.MarketingFolder, "GlobalPrivacyStatement.xps");
            try
            {
                // When the file is missing, StatementDocument stays null and only ErrorMessage is
                // set, so the view must cope with a null document.
                if (File.Exists(fileName))
                {
                    var xpsDocument = new XpsDocument(fileName, FileAccess.Read);
                    // Opened read-only. Any failure while opening or reading falls through to the
                    // catch below.
                    StatementDocument = xpsDocument.GetFixedDocumentSequence();
                }
                else
                {
                    this.ErrorMessage = $"Could not find \"GlobalPrivacyStatement.xps\" in \"{AppSettings.MarketingFolder}\".";
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user and the full exception is logged with
                // the path, so the dialog still opens with an error text instead of throwing from
                // the constructor.
                this.ErrorMessage = ex.Message;
                _logger.LogError(ex, $"Unable to open \"{fileName}\".");
            }            
        }

        /// <summary>
        /// Gets or sets a value indicating the statement document.
        /// </summary>
        /// <value>
        /// The statement document.
        /// </value>
        public IDocumentPaginatorSource StatementDocument { get; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the Close command.
        /// </summary>
        /// <value>The Close command.</value>
        public INamedRelayCommand CloseCommand { get; }

        /// <inheritdoc/>
        public void Cancel()
        {
            OnDialogCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
