/*
 * Drives a WiX bootstrapper user interface through a Stateless state machine that decides which
 * child view model is active. The constructor stores the child view models and subscribes to
 * package detection. It then builds either the full wizard graph or the semi-silent "-simple"
 * graph, registers a transition hook, and starts detection. When detection reports this product's
 * package, OnDetectPackageComplete fires the first trigger out of Initial, chosen from the resume
 * type and package state. After that, the child view models and their commands fire further
 * triggers. Each transition is logged, raises a change notification for State, and calls OnFocus
 * on most child view models.
 */
namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows.Threading;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Setup.UI.Enums;
    using GalaSoft.MvvmLight;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Stateless;

    /// <summary>
    /// Defines the <see cref="RootViewModel" />
    /// </summary>
    public class RootViewModel : ViewModelBase
    {
        /// <summary>
        /// Defines the _bootstrapper
        /// </summary>
        private readonly BootstrapperApplication _bootstrapper;

        /// <summary>
        /// Defines the _logger
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Defines the _messengerService
        /// </summary>
        private readonly IMessengerService _messengerService;

        /// <summary>
        /// Defines the _command
        /// </summary>
        private readonly Command _command;

        /// <summary>
        /// Defines the _stateMachine
        /// </summary>
        private readonly StateMachine<InstallerStates, InstallerTriggers> _stateMachine;

        /// <summary>
        /// Gets the WelcomeViewModel
        /// </summary>
        public WelcomeViewModel WelcomeViewModel { get; private set; }

        /// <summary>
        /// Gets the LicenseViewModel
        /// </summary>
        public LicenseViewModel LicenseViewModel { get; private set; }

        /// <summary>
        /// Gets the InstallationViewModel
        /// </summary>
        public InstallationViewModel InstallationViewModel { get; private set; }

        /// <summary>
        /// Gets the SimpleInstallationViewModel
        /// </summary>
        public SimpleInstallationViewModel SimpleInstallationViewModel { get; private set; }

        /// <summary>
        /// Gets the ProfileViewModel
        /// </summary>
        public ProfileViewModel ProfileViewModel { get; private set; }

        /// <summary>
        /// Gets the SelectBrandsViewModel
        /// </summary>
        public SelectBrandsViewModel SelectBrandsViewModel { get; private set; }

        /// <summary>
        /// Gets the ApplyBrandsViewModel
        /// </summary>
        public ApplyBrandsViewModel ApplyBrandsViewModel { get; private set; }

        /// <summary>
        /// Gets the V18ServicesViewModel
        /// </summary>
        public V18ServicesViewModel V18ServicesViewModel { get; private set; }

        /// <summary>
        /// Gets the IncompleteViewModel
        /// </summary>
        public InstallerViewModel IncompleteViewModel { get; private set; }

        /// <summary>
        /// Gets the CompleteViewModel
        /// </summary>
        public InstallerViewModel CompleteViewModel { get; private set; }

        /// <summary>
        /// Gets the ObsoleteViewModel
        /// </summary>
        public InstallerViewModel ObsoleteViewModel { get; private set; }

        /// <summary>
        /// Gets the RequireRebootViewModel
        /// </summary>
        public RequireRebootViewModel RequireRebootViewModel { get; private set; }

        /// <summary>
        /// Gets the State
        /// </summary>
        public InstallerStates State
        {
            get
            {
                // State has no setter and simply reads the machine's current state, so bindings
                // only learn of a change through the RaisePropertyChanged("State") call in the
                // transition hook.
                return _stateMachine.State;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RootViewModel"/> class.
        /// </summary>
        /// <param name="bootstrapper">The bootstrapper<see cref="BootstrapperApplication"/></param>
        /// <param name="logger">The logger<see cref="ILogger"/></param>
        /// <param name="messengerService">The messengerService<see cref="IMessengerService"/></param>
        /// <param name="stateMachine">The stateMachine<see cref="StateMachine{InstallerStates, InstallerTriggers}"/></param>
        /// <param name="welcomeViewModel">The welcomeViewModel<see cref="WelcomeViewModel"/></param>
        /// <param name="licenseViewModel">The licenseViewModel<see cref="LicenseViewModel"/></param>
        /// <param name="v18ServicesViewModel">The v18ServicesViewModel<see cref="V18ServicesViewModel"/></param>
        /// <param name="installationViewModel">The installationViewModel<see cref="InstallationViewModel"/></param>
        /// <param name="simpleInstallationViewModel">The simpleInstallationViewModel<see cref="SimpleInstallationViewModel"/></param>
        /// <param name="profileViewModel">The profileViewModel<see cref="ProfileViewModel"/></param>
        /// <param name="selectBrandsViewModel">The selectBrandsViewModel<see cref="SelectBrandsViewModel"/></param>
        /// <param name="applyBrandsViewModel">The applyBrandsViewModel<see cref="ApplyBrandsViewModel"/></param>
        /// <param name="installerViewModel">The installerViewModel<see cref="InstallerViewModel"/></param>
        /// <param name="requireRebootViewModel">The requireRebootViewModel<see cref="RequireRebootViewModel"/></param>
        public RootViewModel(
            BootstrapperApplication bootstrapper,
            ILogger logger,
            IMessengerService messengerService,
            StateMachine<InstallerStates, InstallerTriggers> stateMachine,
            WelcomeViewModel welcomeViewModel,
            LicenseViewModel licenseViewModel,
            V18ServicesViewModel v18ServicesViewModel,
            InstallationViewModel installationViewModel,
            SimpleInstallationViewModel simpleInstallationViewModel,
            ProfileViewModel profileViewModel,
            SelectBrandsViewModel selectBrandsViewModel,
            ApplyBrandsViewModel applyBrandsViewModel,
            InstallerViewModel installerViewModel,
            RequireRebootViewModel requireRebootViewModel)
        {
            // The bootstrapper command supplies both the command-line arguments read below and the
            // resume type checked in OnDetectPackageComplete.
            _command = bootstrapper.Command;
            _logger = logger;
            _messengerService = messengerService;

            _bootstrapper = bootstrapper;
            _stateMachine = stateMachine;
            WelcomeViewModel = welcomeViewModel;
            LicenseViewModel = licenseViewModel;
            V18ServicesViewModel = v18ServicesViewModel;
            InstallationViewModel = installationViewModel;
            SimpleInstallationViewModel = simpleInstallationViewModel;
            ProfileViewModel = profileViewModel;
            SelectBrandsViewModel = selectBrandsViewModel;
            ApplyBrandsViewModel = applyBrandsViewModel;
            // One InstallerViewModel instance backs the Incomplete, Complete and Obsolete
            // properties, so anything set on one is seen through all three, and the transition
            // hook calls its OnFocus three times per transition.
            IncompleteViewModel = installerViewModel;
            CompleteViewModel = installerViewModel;
            ObsoleteViewModel = installerViewModel;
            RequireRebootViewModel = requireRebootViewModel;

            // The handler is attached, and the states are configured below, before Detect is
            // called at the end of the constructor, so the detection result always finds a
            // configured machine to fire into.
            _bootstrapper.DetectPackageComplete += OnDetectPackageComplete;

            // Enumerable.Contains uses default string equality, so only an exact, case-sensitive
            // "-simple" argument selects the semi-silent flow.
            if (_command.GetCommandLineArgs().Contains("-simple"))
            {
                _logger.Info("Running the Mix2WinNext semi-silent installer.");

                // The filtered sequence is lazy, so it is evaluated whenever the simple
                // installation view model enumerates it. For example, the arguments "-simple" and
                // "/x" reach it as just "/x".
                var commandLineArguments = _command.GetCommandLineArgs()
                    .Where(arg => !arg.Equals("-simple"));

                ConfigureSimpleState(commandLineArguments);
            }
            else
            {
                _logger.Info("Running the Mix2WinNext installer.");

                ConfigureStates();
            }

            // The hook is registered after the graph is configured and runs for every transition
            // in either flow. Welcome, License and Installation view models are not refreshed
            // here.
            _stateMachine.OnTransitioned(transition =>
            {
                _logger.Info(string.Format("State Machine transitioned from {0} -> {1} [{2}]", transition.Source, transition.Destination, transition.Trigger));

                RaisePropertyChanged("State");

                ProfileViewModel.OnFocus();
                SelectBrandsViewModel.OnFocus();
                V18ServicesViewModel.OnFocus();
                IncompleteViewModel.OnFocus();
                CompleteViewModel.OnFocus();
                RequireRebootViewModel.OnFocus();
                SimpleInstallationViewModel.OnFocus();
                ApplyBrandsViewModel.OnFocus();
            });

            // If the engine is null, detection never starts, no trigger is fired, and the machine
            // stays in Initial.
            _bootstrapper.Engine?.Detect();
        }

        /// <summary>
        /// The OnDetectPackageComplete
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="DetectPackageCompleteEventArgs"/></param>
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Detection raises this event once per package, and only the product's own package,
            // compared by exact id, moves the machine out of Initial.
            if (e.PackageId != "JaltaVan.Mix2WinNext")
            {
                return;
            }

            // The resume type is checked before the package state, so a resumed run never reaches
            // the switch below.
            var reboot = _command.Resume == ResumeType.Reboot;
            var rebootPending = _command.Resume == ResumeType.RebootPending;

            if (rebootPending || reboot)
            {
                // RebootPending leads to RequireReboot, and a plain Reboot resume fires Crash,
                // which both flows map from Initial to Incomplete.
                var trigger = rebootPending ? InstallerTriggers.RequireReboot : InstallerTriggers.Crash;
                _stateMachine.Fire(trigger);

                return;
            }

            // Any package state other than Present, Absent or Obsolete returns without firing,
            // leaving the machine in Initial.
            switch (e.State)
            {
                default:
                    {
                        return;
                    }
                case PackageState.Present:
                    {
                        // Uninstall mode is set before the trigger, so the view model is already
                        // in that mode when its state is entered. In the simple flow,
                        // JumpToUninstall leads to SimpleInstallation instead, but this call still
                        // runs.
                        InstallationViewModel.SetUninstallMode();
                        _stateMachine.Fire(InstallerTriggers.JumpToUninstall);
                        break;
                    }
                case PackageState.Absent:
                    {
                        _stateMachine.Fire(InstallerTriggers.InitWelcome);
                        break;
                    }
                case PackageState.Obsolete:
                    {
                        _stateMachine.Fire(InstallerTriggers.JumpToDowngrade);
                        break;
                    }
            }
        }

        /// <summary>
        /// The ConfigureStates
        /// </summary>
        private void ConfigureStates()
        {
            // The terminal states are shared with the simple flow and are configured first, so the
            // transitions added below only extend them.
            ConfigureDefaultStates();

            // Only the way out of Initial is fixed up front. The rest of the graph is built in
            // OnExit, depending on which trigger left Initial, and since no state permits a return
            // to Initial, this builds it once.
            _stateMachine.Configure(InstallerStates.Initial)
                .Permit(InstallerTriggers.InitWelcome, InstallerStates.Welcome)
                .Permit(InstallerTriggers.RequireReboot, InstallerStates.RequireReboot)
                .Permit(InstallerTriggers.JumpToDowngrade, InstallerStates.Obsolete)
                .Permit(InstallerTriggers.JumpToUninstall, InstallerStates.Installation)
                .Permit(InstallerTriggers.Continue, InstallerStates.Installation)
                .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete)
                .OnExit(t =>
                {
                    // The uninstall branch gets a shorter path: Installation, then Applying, then
                    // Complete. The return skips the profile, brand and service steps configured
                    // after the if/else.
                    if (t.Trigger == InstallerTriggers.JumpToUninstall)
                    {
                        _stateMachine.Configure(InstallerStates.Installation)
                           .Permit(InstallerTriggers.Uninstall, InstallerStates.Applying)
                           .Permit(InstallerTriggers.Close, InstallerStates.Closing);

                        _stateMachine.Configure(InstallerStates.Applying)
                            .OnEntry(transition =>
                            {
                                // The trigger is passed through, so the installation view model
                                // receives Uninstall here and Install in the install path below.
                                InstallationViewModel.Execute(transition.Trigger);
                            })
                            .Permit(InstallerTriggers.Applied, InstallerStates.Complete)
                            .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete);

                        return;
                    }
                    else if (t.Trigger == InstallerTriggers.Continue)
                    {
                        // Continue skips Welcome and License, so Installation gets no Back trigger
                        // in this branch. It then falls through to the shared install steps.
                        _stateMachine.Configure(InstallerStates.Installation)
                          .Permit(InstallerTriggers.Install, InstallerStates.Applying)
                          .Permit(InstallerTriggers.Close, InstallerStates.Closing);
                    }
                    else
                    {
                        // InitWelcome, RequireReboot, JumpToDowngrade and Crash all reach this
                        // branch, so the full Welcome, License and Installation graph is
                        // configured even when Initial leads to RequireReboot, Obsolete or
                        // Incomplete.
                        _stateMachine.Configure(InstallerStates.Welcome)
                           .Permit(InstallerTriggers.WelcomeNext, InstallerStates.ShowLicense)
                           .Permit(InstallerTriggers.Close, InstallerStates.Closing);

                        _stateMachine.Configure(InstallerStates.ShowLicense)
                            .Permit(InstallerTriggers.LicenseAccepted, InstallerStates.Installation)
                            .Permit(InstallerTriggers.Back, InstallerStates.Welcome)
                            .Permit(InstallerTriggers.Close, InstallerStates.Closing);

                        _stateMachine.Configure(InstallerStates.Installation)
                           .Permit(InstallerTriggers.Back, InstallerStates.ShowLicense)
                           .Permit(InstallerTriggers.Install, InstallerStates.Applying)
                           .Permit(InstallerTriggers.Close, InstallerStates.Closing);
                    }

                    // For an install, Applied leads to profile selection rather than straight to
                    // Complete as in the uninstall branch.
                    _stateMachine.Configure(InstallerStates.Applying)
                        .OnEntry(transition =>
                        {
                            InstallationViewModel.Execute(transition.Trigger);
                        })
                         .Permit(InstallerTriggers.Applied, InstallerStates.SelectProfile)
                         .Permit(InstallerTriggers.RequireReboot, InstallerStates.RequireReboot)
                        .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete);

                    // LoadProfile is only allowed when at least one profile file is selected. With
                    // none selected, Stateless treats it as an unhandled trigger and throws, since
                    // no OnUnhandledTrigger handler is set. AppliedProfile lets the user skip
                    // straight to brand selection.
                    _stateMachine.Configure(InstallerStates.SelectProfile)
                        .OnEntry(() => ProfileViewModel.Load())
                        .PermitIf(InstallerTriggers.LoadProfile, InstallerStates.ApplyingProfile, () => ProfileViewModel.Files.Any(f => f.IsSelected))
                        .Permit(InstallerTriggers.AppliedProfile, InstallerStates.SelectBrands)
                        .Permit(InstallerTriggers.Close, InstallerStates.Complete);

                    // Apply runs on entry, and the machine waits here until AppliedProfile or
                    // Crash is fired.
                    _stateMachine.Configure(InstallerStates.ApplyingProfile)
                        .OnEntry(transition => ProfileViewModel.Apply())
                        .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete)
                        .Permit(InstallerTriggers.AppliedProfile, InstallerStates.SelectBrands);

                    // Same pattern as profiles: SelectBrands needs at least one selected file, and
                    // AppliedBrands skips applying and goes on to the service step.
                    _stateMachine.Configure(InstallerStates.SelectBrands)
                        .OnEntry(transition => SelectBrandsViewModel.Load())
                        .PermitIf(InstallerTriggers.SelectBrands, InstallerStates.ApplyingBrands, () => SelectBrandsViewModel.Files.Any(f => f.IsSelected))
                        .Permit(InstallerTriggers.AppliedBrands, InstallerStates.DisableV18Services)
                        .Permit(InstallerTriggers.Close, InstallerStates.Complete);

                    // The selected brand files are read from SelectBrandsViewModel at entry time.
                    // Both ways out are guarded by ApplyBrandsViewModel.Applied, so neither Close
                    // nor AppliedBrands is accepted until that flag is true.
                    _stateMachine.Configure(InstallerStates.ApplyingBrands)
                        .OnEntry(transition => ApplyBrandsViewModel.Apply(SelectBrandsViewModel.Files))
                        .PermitIf(InstallerTriggers.Close, InstallerStates.Complete, () => ApplyBrandsViewModel.Applied)
                        .PermitIf(InstallerTriggers.AppliedBrands, InstallerStates.DisableV18Services, () => ApplyBrandsViewModel.Applied);

                    // The only exit is V18ServicesDisabled, and it is accepted only once the view
                    // model's flag is true, which leads to Complete and then Close to Closing.
                    _stateMachine.Configure(InstallerStates.DisableV18Services)
                        .OnEntry(transition => V18ServicesViewModel.DisableV18Services())
                        .PermitIf(InstallerTriggers.V18ServicesDisabled, InstallerStates.Complete, () => V18ServicesViewModel.V18ServicesDisabled);
                });
        }

        /// <summary>
        /// The ConfigureSimpleState
        /// </summary>
        /// <param name="commandLineArguments">The commandLineArguments<see cref="IEnumerable{string}"/></param>
        private void ConfigureSimpleState(System.Collections.Generic.IEnumerable<string> commandLineArguments)
        {
            // Unlike the full flow, the whole graph is configured eagerly here, with no OnExit
            // callback on Initial.
            ConfigureDefaultStates();

            // Continue and JumpToUninstall both enter SimpleInstallation, so the entry action
            // there distinguishes the two by the trigger it receives.
            _stateMachine.Configure(InstallerStates.Initial)
                    .Permit(InstallerTriggers.InitWelcome, InstallerStates.Welcome)
                    .Permit(InstallerTriggers.JumpToUninstall, InstallerStates.SimpleInstallation)
                    .Permit(InstallerTriggers.RequireReboot, InstallerStates.RequireReboot)
                    .Permit(InstallerTriggers.JumpToDowngrade, InstallerStates.Obsolete)
                    .Permit(InstallerTriggers.Continue, InstallerStates.SimpleInstallation)
                    .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete);

            // Welcome is a pass-through here: its entry action fires Install at once, so an Absent
            // package goes straight to SimpleInstallation.
            _stateMachine.Configure(InstallerStates.Welcome)
                        .Permit(InstallerTriggers.Install, InstallerStates.SimpleInstallation)
                        .OnEntry(t => _stateMachine.Fire(InstallerTriggers.Install));

            // Both Applied transitions share one trigger with opposite guards, so exactly one is
            // taken. With Installing true, the run continues to DisableV18Services; with it false,
            // the run goes straight to Closing.
            _stateMachine.Configure(InstallerStates.SimpleInstallation)
                        .PermitIf(InstallerTriggers.Applied, InstallerStates.DisableV18Services, () => SimpleInstallationViewModel.Installing)
                        .PermitIf(InstallerTriggers.Applied, InstallerStates.Closing, () => !SimpleInstallationViewModel.Installing)
                        .Permit(InstallerTriggers.RequireReboot, InstallerStates.RequireReboot)
                        .Permit(InstallerTriggers.Crash, InstallerStates.Incomplete)
                        .OnEntry(transition =>
                        {
                            // The entry trigger (Install, Continue or JumpToUninstall) and the
                            // arguments left after removing "-simple" are passed to the view
                            // model.
                            SimpleInstallationViewModel.Execute(transition.Trigger, commandLineArguments);
                        });

            // Unlike the full flow, there is no guard on the service flag. V18ServicesDisabled is
            // fired right after the call, which leads to Closing.
            _stateMachine.Configure(InstallerStates.DisableV18Services)
                .OnEntry(transition =>
                {
                    V18ServicesViewModel.DisableV18Services();
                    _stateMachine.Fire(InstallerTriggers.V18ServicesDisabled);
                })
               .Permit(InstallerTriggers.V18ServicesDisabled, InstallerStates.Closing);

            // Configure returns the same state configuration set up in ConfigureDefaultStates, so
            // the Crash ignore and the Close transition stay in place and the entry action only
            // adds the reboot call.
            _stateMachine.Configure(InstallerStates.RequireReboot)
                .OnEntry(t => RequireRebootViewModel.Reboot());
        }

        /// <summary>
        /// The ConfigureDefaultStates
        /// </summary>
        private void ConfigureDefaultStates()
        {
            // Complete, Incomplete and Obsolete are end screens whose only way out is Close, which
            // leads to Closing.
            _stateMachine.Configure(InstallerStates.Complete)
                .Permit(InstallerTriggers.Close, InstallerStates.Closing);

            _stateMachine.Configure(InstallerStates.Incomplete)
                .Permit(InstallerTriggers.Close, InstallerStates.Closing);

            // Ignoring Crash keeps a Crash fired while waiting for a reboot from being treated as
            // an unhandled trigger.
            _stateMachine.Configure(InstallerStates.RequireReboot)
                .Ignore(InstallerTriggers.Crash)
                .Permit(InstallerTriggers.Close, InstallerStates.Closing);

            _stateMachine.Configure(InstallerStates.Obsolete)
                .Permit(InstallerTriggers.Close, InstallerStates.Closing);

            // Dispatcher.CurrentDispatcher belongs to the calling thread, so this shuts down the
            // UI dispatcher only when Close is fired on the UI thread.
            _stateMachine.Configure(InstallerStates.Closing)
                .OnEntry(() =>
                {
                   _logger.Info("Invoke Dispatcher Shutdown and Calling.Quit");
                    Dispatcher.CurrentDispatcher.InvokeShutdown();

                    // The engine is asked to quit with exit code 0 on every path through Closing.
                    // The step is skipped only when the engine is null.
                    _bootstrapper.Engine?.Quit(0);
                });
        }
    }
}
