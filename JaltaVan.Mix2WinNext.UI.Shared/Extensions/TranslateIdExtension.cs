using System;
using System.Windows.Markup;

using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.UI.Shared.Extensions
{
    public class TranslateIdExtension : MarkupExtension
    {
        #region Constructors and destructors

        public TranslateIdExtension(long key)
        {
            this.Key = key;
        }

        #endregion

        #region Public properties

        [ConstructorArgument("key")]
        public long Key { get; set; }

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
                // Until IoC is ready, the numeric id is shown as text. For example, 1024 shows as
                // "1024".
                return this.Key.ToString();
            }

            return IoC.Get<ILocalizationService>().Translate(this.Key);
        }

        #endregion
    }
}
