/*
 * Backs the install page. It mirrors installer progress messages into Status and Progress and
 * exposes the install, uninstall and upgrade flags. On Execute it either uninstalls, or registers
 * two extra steps and starts installation. The V18 user-data import step is added first and the
 * file-copy step last. Each step returns false to signal failure. Applying and NotApplying are set
 * at the start of Execute and are not reset here.
 */
using System;
using System.IO;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using JaltaVan.Mix2WinNext.Setup.UI.Installation;
using JaltaVan.Mix2WinNext.Setup.UI.Messages;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class InstallationViewModel : InstallerViewModel
    {
        private readonly IInstaller _installer;
        private readonly ILogger _logger;

        private bool _applying;
        /// <summary>
        /// Starts true so the page begins idle; Execute flips it together with Applying.
        /// </summary>
        private bool _notApplying = true;
        private string _status;
        private int _progress;

        public string NextText { get; private set; } = "Install";

        public bool ConvertV18Data { get; set; } = true;

        public InstallationViewModel(
            StateMachine<InstallerStates, InstallerTriggers> stateMachine,
            IInstaller installer,
            IMessengerService messengerService,
            ILogger logger)
            : base(stateMachine)
        {
            _installer = installer;
            _logger = logger;
            // Each progress message overwrites both Progress and Status, so the page shows the
            // installer's latest report.
            messengerService.Register<InstallerProgressMessage>(
                this,
                message =>
                {
                    Progress = message.Progress;
                    Status = message.Status;
                });
        }

        public bool UninstallEnabled { get; private set; }

        /// <summary>
        /// Install is offered only for a fresh install, outside both uninstall mode and upgrade
        /// mode.
        /// </summary>
        public bool InstallEnabled => !UninstallEnabled && !_installer.UpgradeMode;

        public bool ShowUpgradeMessage => _installer.UpgradeMode && !UninstallEnabled;

        public bool InstallSimulatorDriver { get; set; }

        /// <summary>
        /// A new command is created on each read, firing Uninstall or Install according to
        /// UninstallEnabled at that moment.
        /// </summary>
        public ICommand NextCommand => StateMachine.CreateCommand(UninstallEnabled ? InstallerTriggers.Uninstall : InstallerTriggers.Install);

        public bool Applying
        {
            get => _applying;
            set
            {
                _applying = value;
                RaisePropertyChanged(nameof(Applying));
            }
        }

        public bool NotApplying
        {
            get => _notApplying;
            set
            {
                _notApplying = value;
                RaisePropertyChanged(nameof(NotApplying));
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public void Execute(InstallerTriggers trigger)
        {
            Applying = true;
            NotApplying = false;
            if (trigger == InstallerTriggers.Install)
            {
                // Order is important, just to be sure!
                _installer.RegisterStep(new InstallationStep("Importing V18 User database", AttemptConvertOfV18Data, processProgress: true), addFirst: true);
                _installer.RegisterStep(new InstallationStep("Copying provided data", CopyInstallerFiles, processProgress: true), addFirst: false);
                // The simulator driver choice made on the page is passed straight to the
                // installer.
                _installer.Install(InstallSimulatorDriver);
            }
            else
            {
                _installer.Uninstall();
            }
        }

        public void SetUninstallMode()
        {
            NextText = "Uninstall";
            UninstallEnabled = true;
        }

        /// <summary>
        /// Skips the import and reports success when the user opted out, or when uninstall or
        /// upgrade mode makes InstallEnabled false.
        /// </summary>
        private bool AttemptConvertOfV18Data()
        {
            if (!ConvertV18Data || !InstallEnabled)
            {
                return true;
            }

            _logger.Info("Importing v18 user database.");
            Status = "Importing V18 User database";
            // This fixed value lasts only until the next InstallerProgressMessage overwrites
            // Progress.
            Progress = 105;
            try
            {
                // The service is resolved from the container at call time rather than injected
                // through the constructor.
                var service = IoC.Get<IConvertUserDatabaseService>();
                service.ImportV18UserData();

                return true;
            }
            catch (Exception exception)
            {
                // A failure is logged and turned into false instead of being thrown to the
                // installer.
                _logger.LogError(exception, "An error occured during the import of V18 userdata, no userdata was imported.");
            }

            return false;
        }

        private bool CopyInstallerFiles()
        {
            // Copies a folder given relative to the original source folder, and turns any
            // exception into a logged false.
            bool Copy(string relativePath, string destination)
            {
                try
                {
                    var path = Path.Combine(InstallerBootstrapper.OriginalSourceFolder, relativePath);
                    _logger.CopyDirectory(path, destination);

                    return true;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"Unable to copy \"{relativePath}\" to \"{destination}\".");

                    return false;
                }
            }

            // Copies for a fresh install and for an upgrade; in uninstall mode without upgrade it
            // succeeds without copying anything.
            if (!InstallEnabled && !_installer.UpgradeMode)
            {
                return true;
            }

            _logger.Info("Initiating copy of installation files.");

            Status = "Copying provided data";

            // && short-circuits: when the graphics copy fails, Extras is never copied and the step
            // returns false.
            return Copy(AppSettings.Graphics, AppSettings.GraphicsFolder) &&
                   Copy("Extras", AppSettings.PartialUpdatesFolder);
        }
    }
}
