using System;
using System.Windows;
using System.Windows.Markup;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.UI.Shared.Extensions
{
    // This markup extension returns a visibility based on a boolean color setting.
    public class ColorSettingAsVisibilityExtension : MarkupExtension
    {
        #region Constructors and destructors

        public ColorSettingAsVisibilityExtension(string name)
        {
            name.ThrowArgumentNullIfNull("name");

            this.Name = name;
        }

        #endregion

        #region Public properties

        [ConstructorArgument("name")]
        public string Name { get; set; }

        #endregion

        #region Public methods and operators

        /// <summary>
        /// The value is computed once, when the XAML is loaded. Later changes to the color settings
        /// don't update it.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // This magic is required because this extension is used by a style in a startup window ... before IoC is initialized.
            if (!IoC.IsInitialized)
            {
                // Until IoC is ready, the element stays hidden.
                return Visibility.Collapsed;
            }

            // Get color settings
            var settingsService = IoC.Get<ISettingsService>();
            var colorSettings = settingsService.GetColorSettings();

            // false is passed as the default, so without a usable setting the element is
            // collapsed.
            return colorSettings.GetSettingAsBoolean(this.Name, false) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion
    }
}
