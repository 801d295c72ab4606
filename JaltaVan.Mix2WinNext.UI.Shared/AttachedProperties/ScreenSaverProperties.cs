/*
 * Declares two attached properties: Content (a UIElement, default null) and InitialOverlayDelay (a
 * TimeSpan, default zero). Each has the static Get and Set accessor pair that XAML uses to read
 * and write it on any DependencyObject.
 */
using System;
using System.Windows;

namespace JaltaVan.Mix2WinNext.UI.Shared.AttachedProperties
{
    /// <summary>
    /// Attached properties of a screen saver host: the content shown over it after a period without input.
    /// </summary>
    public static class ScreenSaver
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.RegisterAttached("Content", typeof(UIElement), typeof(ScreenSaver), new PropertyMetadata(null));

        public static readonly DependencyProperty InitialOverlayDelayProperty =
            DependencyProperty.RegisterAttached("InitialOverlayDelay", typeof(TimeSpan), typeof(ScreenSaver), new PropertyMetadata(TimeSpan.Zero));

        public static UIElement GetContent(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(ContentProperty);
        }

        public static void SetContent(DependencyObject obj, UIElement value)
        {
            obj.SetValue(ContentProperty, value);
        }

        /// <summary>
        /// The unboxing cast relies on the property being registered as TimeSpan, so GetValue
        /// returns a TimeSpan, at worst the zero default.
        /// </summary>
        public static TimeSpan GetInitialOverlayDelay(DependencyObject obj)
        {
            return (TimeSpan)obj.GetValue(InitialOverlayDelayProperty);
        }

        public static void SetInitialOverlayDelay(DependencyObject obj, TimeSpan value)
        {
            obj.SetValue(InitialOverlayDelayProperty, value);
        }
    }
}
