/*
 * Builds the installer window in code. Every screen is a ContentControl stacked in one Grid cell.
 * Each screen's content is bound to a view model property of RootViewModel, and its visibility is
 * bound to RootViewModel.State through StateMachineToVisibilityConverter. The converter therefore
 * decides which screen shows, from the current state and each screen's state list; controls are
 * never added or removed later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JaltaVan.Mix2WinNext.Setup.UI.Converters;
using JaltaVan.Mix2WinNext.Setup.UI.ViewModels;

namespace JaltaVan.Mix2WinNext.Setup.UI
{
    /// <summary>
    /// The installer's window: shows the screen (view model) of the state machine's current state.
    /// </summary>
    public class MainWindow : Window
    {
        public MainWindow(RootViewModel rootViewModel)
        {
            Title = "Mix2WinNext Setup";
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            DataContext = rootViewModel;
            // The screens' content is a view model, so the resources merged here are where the
            // drawing of those view models must come from.
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/JaltaVan.Mix2WinNext.Setup.UI;component/Views/Screens.xaml", UriKind.Relative) });

            var screens = new Grid();
            AddScreen(screens, nameof(RootViewModel.WelcomeViewModel), "Welcome");
            AddScreen(screens, nameof(RootViewModel.LicenseViewModel), "ShowLicense");
            // The states argument is a '|'-separated list given to the converter, so one screen
            // can serve several states, here Installation and Applying.
            AddScreen(screens, nameof(RootViewModel.InstallationViewModel), "Installation|Applying");
            AddScreen(screens, nameof(RootViewModel.SimpleInstallationViewModel), "SimpleInstallation");
            AddScreen(screens, nameof(RootViewModel.ProfileViewModel), "SelectProfile|ApplyingProfile");
            AddScreen(screens, nameof(RootViewModel.SelectBrandsViewModel), "SelectBrands");
            AddScreen(screens, nameof(RootViewModel.ApplyBrandsViewModel), "ApplyingBrands");
            AddScreen(screens, nameof(RootViewModel.V18ServicesViewModel), "DisableV18Services");
            AddScreen(screens, nameof(RootViewModel.CompleteViewModel), "Complete|Incomplete|Obsolete");
            AddScreen(screens, nameof(RootViewModel.RequireRebootViewModel), "RequireReboot");
            Content = screens;
        }

        private static void AddScreen(Panel screens, string viewModel, string states)
        {
            var screen = new ContentControl();
            screen.SetBinding(ContentProperty, viewModel);
            screen.SetBinding(VisibilityProperty, new Binding(nameof(RootViewModel.State)) { Converter = new StateMachineToVisibilityConverter(), ConverterParameter = states });
            screens.Children.Add(screen);
        }
    }
}
