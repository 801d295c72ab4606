/*
 * Reacts to a "pu" file by telling the user that an update is ready to install. It then starts
 * PUUpdate.exe with the file's quoted path and quits the application. The launch and the quit
 * happen only after the first dialog's ShowAsync completes. If the updater executable is missing,
 * a warning is shown and the application keeps running with the pu file untouched.
 */
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    [Startup(StartupType.Delayed)]
    public class puFileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// The application service
        /// </summary>
        private IApplicationService _appservice;

        /// <summary>
        /// The dialog service
        /// </summary>
        private IMessageBoxDialogService _dialogService;

        /// <summary>
        /// The localize service
        /// </summary>
        private ILocalizationService _localizeService;

        /// <inheritdoc />
        protected override string Filter => "pu";

        /// <summary>
        /// Initializes a new instance of the <see cref="puFileWatcher"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="appservice">The application service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="localizeService">The localize service.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public puFileWatcher(ILogger logger, IApplicationService appservice, IMessageBoxDialogService dialogService, ILocalizationService localizeService, IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _appservice = appservice;
            _dialogService = dialogService;
            _localizeService = localizeService;
        }

        /// <inheritdoc />
        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var puFile = args.FullPath;

            // This is awaited before anything else, so the updater is never started before this
            // message call has finished.
            await _dialogService.ShowAsync(Services.Contracts.Interfaces.MessageBoxIcon.Information, Services.Contracts.Interfaces.MessageBoxButtons.OK, _localizeService.Translate(Translations.UPDATE), _localizeService.Translate(Translations.UPDATEREADYTOINSTALL));
            // Environment.CurrentDirectory is the process's working directory, so the updater is
            // looked for there rather than in a fixed install path.
            var puUpdateExecutable = Path.Combine(System.Environment.CurrentDirectory, "PUUpdate.exe");
            if (!File.Exists(puUpdateExecutable))
            {
                // The method returns here without calling Quit, so the application stays open.
                await _dialogService.ShowAsync(Services.Contracts.Interfaces.MessageBoxIcon.Warning, Services.Contracts.Interfaces.MessageBoxButtons.OK, _localizeService.Translate(Translations.UPDATE), $"{"Unable to find update application at"} {System.Environment.NewLine}\"{puUpdateExecutable}\".");
                return;
            }

            // The path is wrapped in double quotes so that a folder with spaces reaches the
            // updater as one argument. For example, C:\Partial Updates\x.pu is passed as
            // "C:\Partial Updates\x.pu". No shell and no window are used, and the updater runs in
            // the partial-updates folder.
            var prc = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = puUpdateExecutable,
                    Arguments = '"' + puFile + '"',
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = AppSettings.PartialUpdatesFolder,
                    RedirectStandardOutput = false
                }
            };

            // The updater is started before Quit and is not waited on, so it keeps running on its
            // own after this application exits.
            prc.Start();
            _appservice.Quit();
        }
    }
}
