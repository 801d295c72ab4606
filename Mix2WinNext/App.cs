// -----------------------------------------------------------------------
// <summary>
// The Mix2Win Next WPF application: builds the container through the composition root at start-up.
// </summary>
// -----------------------------------------------------------------------
namespace JaltaVan.Mix2WinNext
{
    using System;
    using System.Windows;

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
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            CompositionRoot.Build();
        }

        #endregion
    }
}
