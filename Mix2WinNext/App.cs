// -----------------------------------------------------------------------
// <summary>
// The Mix2Win Next WPF application: builds the container through the composition root, with the WPF dialog service
// and the GDPR statement dialog (JaltaVan.Mix2WinNext.UI.Shared), at start-up and starts the program's services,
// showing the start-up screen meanwhile.
// </summary>
// -----------------------------------------------------------------------
namespace JaltaVan.Mix2WinNext
{
    using System;
    using System.Windows;
    using Autofac;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.UI.Shared.Controls;
    using JaltaVan.Mix2WinNext.UI.Shared.Dialogs;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using JaltaVan.Mix2WinNext.ViewModels.Shared.Dialogs;

    /// <summary>
    /// The WPF application.
    /// </summary>
    public class App : Application
    {
        #region Methods

        /// <summary>
        /// The program's start.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        /// <inheritdoc />
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The program has no main window: only the dialogs it shows come and go; IApplicationService.Quit ends it.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var builder = new ContainerBuilder();
            CompositionRoot.Register(builder);
            builder.RegisterType<MessageBoxDialogService>().As<IMessageBoxDialogService>().SingleInstance();
            builder.RegisterType<GdprStatementDialogViewModel>();

            // The start-up screen: the InitializeViewModel that StartAsync runs, shown in a Dialog window until it is done.
            builder.RegisterType<InitializeViewModel>().SingleInstance();
            var container = builder.Build();

            // The screen's services log (NLogger reads IoC once): IoC is initialised before the screen is made.
            CompositionRoot.InitializeIoC(container);
            var startupScreen = new Dialog { DataContext = container.Resolve<InitializeViewModel>() };
            startupScreen.Show();
            await CompositionRoot.StartAsync(container);
            startupScreen.Close();
        }

        #endregion
    }
}
