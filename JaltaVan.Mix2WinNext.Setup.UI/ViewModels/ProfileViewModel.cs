using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using JaltaVan.Mix2WinNext.Setup.UI.Model;
using JaltaVan.Mix2WinNext.Setup.UI.ViewModels.Abstract;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    /// <summary>
    /// Lets the user pick a profile file and loads it. The base class supplies the file list from
    /// the Folder and Filter given here, and all found files are kept. Apply switches the Applying
    /// flags, then loads the selected profile on a background task and fires AppliedProfile, or
    /// Crash if anything fails.
    /// </summary>
    public class ProfileViewModel : SelectFilesViewModel
    {
        private bool _applying;
        /// <summary>
        /// Starts true so the view shows the idle state before Apply runs.
        /// </summary>
        private bool _notApplying = true;

        public ProfileViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine, ILogger logger)
            : base(stateMachine, logger)
        {
        }

        /// <summary>
        /// Fires LoadProfile on the shared state machine.
        /// </summary>
        public ICommand NextCommand => StateMachine.CreateCommand(InstallerTriggers.LoadProfile);

        protected override string Folder => "M2WN profiles";

        protected override string Filter => "*.pro";

        /// <summary>
        /// The trigger this screen supplies as AppliedWhenListIsEmpty.
        /// </summary>
        protected override InstallerTriggers AppliedWhenListIsEmpty => InstallerTriggers.AppliedProfile;

        public bool Applying
        {
            get
            {
                return _applying;
            }
            set
            {
                _applying = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept as a separate property, the inverse of Applying, and set alongside it in Apply.
        /// </summary>
        public bool NotApplying
        {
            get
            {
                return _notApplying;
            }
            set
            {
                _notApplying = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns every found profile without filtering.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<FileListItem> WhereAllowed(System.Collections.Generic.IEnumerable<FileListItem> foundFiles)
        {
            return foundFiles;
        }

        public void Apply()
        {
            // This catch sees only errors from setting the flags or starting the task; errors
            // inside the task are handled by ApplyInternal.
            try
            {
                Applying = true;
                NotApplying = false;

                Task.Run(() =>
                {
                    this.ApplyInternal();
                });
            }
            catch (Exception e)
            {
                this.Logger.LogError(e, e.Message);
            }
        }

        private void ApplyInternal()
        {
            try
            {
                this.Logger.Info("Retrieving profile settings processor.");

                IProfileSettingsProcessor profileSettingsProcessor = IoC.Get<IProfileSettingsProcessor>();
                // First throws when no file is selected, and that lands in the catch below, which
                // fires Crash.
                FileListItem selectedFile = this.Files.First(f => f.IsSelected);

                this.Logger.Info($"Loading profile \"{selectedFile.Name}\".");
                // The profile name is the file name without its extension, so "Base.pro" is loaded
                // as "Base" from "Base.pro".
                profileSettingsProcessor.Load(System.IO.Path.GetFileNameWithoutExtension(selectedFile.Name), selectedFile.Name, false);

                // Fired from the background thread once loading returns.
                this.StateMachine.Fire(InstallerTriggers.AppliedProfile);
            }
            catch (Exception e)
            {
                this.Logger.LogError(e, e.Message);
                this.StateMachine.Fire(InstallerTriggers.Crash);
            }
        }
    }
}
