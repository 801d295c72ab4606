namespace JaltaVan.Mix2WinNext.UI.Shared.Services
{
    using System.Diagnostics;
    using System.Reflection;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using System.Windows;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;

    /// <summary>
    /// Quits, logs out, shuts down and elevates the program.
    /// </summary>
    public class ApplicationService : IApplicationService
    {
        private readonly IMessageBoxDialogService messageBoxDialogService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationService" /> class.
        /// </summary>
        /// <param name="messageBoxDialogService">The message box dialog service.</param>
        public ApplicationService(IMessageBoxDialogService messageBoxDialogService)
        {
            this.messageBoxDialogService = messageBoxDialogService;
        }

        /// <summary>
        /// Closes the program.
        /// </summary>
        public void Quit()
        {
            // WPF's Application only accepts Shutdown on its dispatcher thread, so the call is
            // marshalled there.
            Execute.OnUIThread(() => Application.Current.Shutdown());
        }

        /// <summary>
        /// Closes the dialogs and asks for a login; quits when nobody logs in.
        /// </summary>
        /// <returns>The task.</returns>
        public async Task LogoutAsync()
        {
            this.messageBoxDialogService.CloseAll();
            // ConfigureAwait(true) resumes on the captured context after the login dialog.
            if (!await this.messageBoxDialogService.ShowLoginAsync().ConfigureAwait(true))
            {
                this.Quit();
            }
        }

        /// <summary>
        /// Shuts Windows down and closes the program.
        /// </summary>
        public void Shutdown()
        {
            // "/s /t 0" shuts Windows down with no delay; the program does not wait for that
            // process before quitting.
            Process.Start(new ProcessStartInfo("shutdown", "/s /t 0") { CreateNoWindow = true, UseShellExecute = false });
            this.Quit();
        }

        /// <summary>
        /// Shows the licence expired dialog; quits when the licence is still expired once it closes.
        /// </summary>
        /// <returns>The task.</returns>
        public async Task OnLicenseExpiredAsync()
        {
            if (!await this.messageBoxDialogService.ShowLicenseExpiredDialogAsync().ConfigureAwait(true))
            {
                this.Quit();
            }
        }

        /// <summary>
        /// Determines whether the program runs as administrator.
        /// </summary>
        /// <returns>True when elevated.</returns>
        public bool IsElevatedProcess()
        {
            // Checks the current token, so under UAC a non-elevated process of an administrator
            // account returns false.
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Starts the program again as administrator and closes this one.
        /// </summary>
        public void Elevate()
        {
            // The runas verb needs UseShellExecute and brings up the elevation prompt; if it is
            // declined, Process.Start throws and Quit is not reached, so this instance keeps
            // running. No command-line arguments are passed on.
            Process.Start(new ProcessStartInfo(Assembly.GetEntryAssembly().Location) { UseShellExecute = true, Verb = "runas" });
            this.Quit();
        }
    }
}
