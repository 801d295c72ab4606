/*
 * Offers a text-entry dialog that adds nothing of its own: title, description and starting text go
 * unchanged to the generic string dialog base, together with localization.
 */
using System.Windows;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Shared.ViewModels;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs
{
    /// <summary>
    /// View model for adding text
    /// </summary>
    public class EnterTextViewModel : GenericDialogViewModel<string>
    {
        /// <summary>
        /// The factory leaves out the localization service, so callers supply only the three
        /// display values.
        /// </summary>
        public delegate EnterTextViewModel Factory(string title, string description, string text);

        public EnterTextViewModel(string title, string description, string text, ILocalizationService localization)
            : base(title, description, text, localization)
        {
        }
    }
}
