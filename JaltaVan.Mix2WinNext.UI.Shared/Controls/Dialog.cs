using System;
using System.Windows;
using System.Windows.Data;

namespace JaltaVan.Mix2WinNext.UI.Shared.Controls
{
    /// <summary>
    /// The window a dialog view model is shown in: its content is the view model (its DataContext), drawn by the
    /// view model's data template, in front of the program's windows.
    /// </summary>
    public class Dialog : Window
    {
        public Dialog()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A binding with no path binds Content to the DataContext itself, so the view model is
            // drawn by its data template.
            SetBinding(ContentProperty, new Binding());
            // Merged here so those templates resolve in every Dialog, without relying on
            // application resources.
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/JaltaVan.Mix2WinNext.UI.Shared;component/Views/Dialogs.xaml", UriKind.Relative) });
        }
    }
}
