/*
 * Drives the brand-apply step of the installer. Apply subscribes to progress and outcome messages,
 * builds one BrandProgress row per selected file, then exports each brand on a background task and
 * finally replaces the updated databases. Message handlers and the export loop both write into the
 * shared Progress rows, matched by brand name. When all work finishes, Applied is set and the Next
 * command is told to re-check whether it can run; any exception instead fires the Crash trigger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Common.Messages;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using JaltaVan.Mix2WinNext.Setup.UI.Model;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class ApplyBrandsViewModel : InstallerViewModel
    {
        /// <summary>
        /// Writes progress notes and export failures.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Delivers the progress and outcome messages that Apply subscribes to.
        /// </summary>
        private readonly IMessengerService _messengerService;

        public ApplyBrandsViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine, IMessengerService messengerService, ILogger logger)
            : base(stateMachine)
        {
            _logger = logger;
            _messengerService = messengerService;
        }

        /// <summary>
        /// Each read asks the state machine for a command that fires AppliedBrands.
        /// </summary>
        public ICommand NextCommand
        {
            get { return StateMachine.CreateCommand(InstallerTriggers.AppliedBrands); }
        }

        /// <summary>
        /// Stays null until Apply runs, so the message handlers must not run before Apply has
        /// filled it.
        /// </summary>
        public ObservableCollection<BrandProgress> Progress { get; private set; }
        public bool Applied { get; private set; }

        /// <summary>
        /// Only files with IsSelected set are processed, in their enumeration order.
        /// </summary>
        public void Apply(IEnumerable<FileListItem> files)
        {
            _messengerService.Register<ProgressMessage>(this,
                message =>
                {
                    // Rows are matched here on Name, ignoring case, while UpdateBrandProgress
                    // matches on SanitizedName; messages whose key matches no row are ignored.
                    var progress = Progress.FirstOrDefault(p => p.Name.Equals(message.Key, StringComparison.OrdinalIgnoreCase));
                    if (progress != null)
                    {
                        progress.Progress = message.Progress;
                    }
                });

            _messengerService.Register<BrandOutputOperationOutcome>(this,
                outcome =>
                {
                    _logger.Info($"Updating {outcome.RunningBrandOutputOperation.Mix2WinBrandName} to update its completion status");
                    // Succeeded is compared with true so that a null outcome counts as a failure;
                    // the row's progress is set to 110.
                    UpdateBrandProgress(outcome.RunningBrandOutputOperation.Mix2WinBrandName, outcome.Succeeded == true, 110);
                });

            // Materialized once so that the row list and the export loop see the same files.
            var selected = files.Where(f => f.IsSelected).ToList();
            Progress = selected.Select(f => new BrandProgress(f.Name)).ToObservableCollection();
            // Progress has a private setter with no notification, so the change is raised here by
            // name.
            RaisePropertyChanged("Progress");

            Task.Run(
                () =>
                {
                    try
                    {
                        var brandInterface = IoC.Get<IBrandOutputService>();
                        foreach (var file in selected)
                        {
                            // Exports run one after another; a zero result means success and is
                            // left for the outcome message to report.
                            var result = brandInterface.ProcessExport(file.Name, true);
                            if (result != 0)
                            {
                                // Reached only for a non-zero result, so succeeded is always false
                                // here and the row's progress drops to 0.
                                UpdateBrandProgress(file.Name, result == 0, 0);
                            }
                        }

                        // Runs only after every brand has been exported without an exception.
                        brandInterface.ReplaceUpdatedDatabases();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Unable to update brands.");
                        // Firing Crash and returning skips setting Applied, so Next stays in its
                        // earlier state.
                        StateMachine.Fire(InstallerTriggers.Crash);
                        return;
                    }

                    Applied = true;
                    // The command is refreshed only if the object returned is a RelayCommand;
                    // otherwise nothing is raised.
                    var cmd = NextCommand as RelayCommand;
                    cmd?.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// Sets the success and failure flags to opposite values so that exactly one is true; an
        /// unknown brand name changes nothing.
        /// </summary>
        private void UpdateBrandProgress(string mix2WinBrandName, bool succeeded, int progress)
        {
            var brandProgress = Progress.FirstOrDefault(p => p.SanitizedName.Equals(mix2WinBrandName, StringComparison.OrdinalIgnoreCase));
            if (brandProgress != null)
            {
                brandProgress.ProcessedSuccessfully = succeeded;
                brandProgress.ProcessedUnsuccesfully = !succeeded;
                brandProgress.Progress = progress;
            }
        }
    }
}
