using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.UI.Shared.Extensions
{
    using System;
    using System.Windows.Markup;

    public class TranslateExtension : MarkupExtension
    {
        #region Constructors and destructors

        public TranslateExtension(string key)
        {
            this.Key = key;
        }

        #endregion

        #region Public properties

        [ConstructorArgument("key")]
        public string Key { get; set; }

        #endregion

        #region Public methods and operators

        /// <summary>
        /// The text is translated once, when the XAML loads. A later language change won't update
        /// it.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // This magic is required because this extension is used by a style in a startup window ... before IoC is initialized.
            if (!IoC.IsInitialized)
            {
                // Until IoC is ready, the raw key is shown, so startup text appears untranslated.
                return this.Key;
            }

            return IoC.Get<ILocalizationService>().Translate(this.Key);
        }

        #endregion
    }
}
