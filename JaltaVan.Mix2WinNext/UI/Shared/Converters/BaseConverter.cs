using System;
using System.Windows.Markup;

namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// A generic value converter.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public abstract class BaseConverter : MarkupExtension
    {
        /// <inheritdoc/>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use a converter inline as a markup extension, with no
            // resource declaration.
            return this;
        }
    }
}
