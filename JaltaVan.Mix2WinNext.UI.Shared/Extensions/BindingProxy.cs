using System.Windows;
using System.Windows.Markup;

using JaltaVan.Mix2WinNext.Common.Interfaces;

namespace JaltaVan.Mix2WinNext.UI.Shared.Extensions
{
    // Since Freezable derives from DependencyObject, you can take advantage of data binding 
    // to bind target properties to this Data property, which can be a binding
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable needs this factory for cloning. Returning the derived type keeps clones as
        /// BindingProxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new PropertyMetadata(OnDataChanged));

        /// <summary>
        /// This does nothing on purpose. Data only carries the bound value to whatever binds to the
        /// proxy.
        /// </summary>
        private static void OnDataChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
