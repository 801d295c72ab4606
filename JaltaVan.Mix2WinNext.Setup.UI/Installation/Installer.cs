/*
 * Drives an install or uninstall through the Burn engine and reports the outcome to a shared state
 * machine. Install or Uninstall records the action and asks the engine to plan. The PlanComplete
 * handler then starts Apply. The ApplyComplete handler runs the registered steps (install only)
 * and then fires Crash, RequireReboot or Applied. Engine progress events are forwarded as
 * InstallerProgressMessage instances through the messenger, and related bundle detection sets
 * UpgradeMode. Steps must be registered before Apply completes to take part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Messages;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.Installation
{
    /// <summary>
    /// Plans and applies the bundle through the Burn engine, then runs the registered steps and moves the state machine on.
    /// </summary>
    public class Installer : IInstaller
    {
        private readonly BootstrapperApplication _bootstrapper;
        private readonly StateMachine<InstallerStates, InstallerTriggers> _stateMachine;
        private readonly IMessengerService _messengerService;
        private readonly ILogger _logger;
        private readonly List<InstallationStep> _steps = new List<InstallationStep>();
        private LaunchAction _action;

        public Installer(BootstrapperApplication bootstrapper, StateMachine<InstallerStates, InstallerTriggers> stateMachine, IMessengerService messengerService, ILogger logger)
        {
            _bootstrapper = bootstrapper;
            _stateMachine = stateMachine;
            _messengerService = messengerService;
            _logger = logger;

            // Or-ing keeps UpgradeMode true once any detected related bundle is a major upgrade,
            // so a later non-upgrade bundle cannot reset it.
            _bootstrapper.DetectRelatedBundle += (sender, e) => UpgradeMode |= e.Operation == RelatedOperation.MajorUpgrade;
            _bootstrapper.PlanComplete += OnPlanComplete;
            _bootstrapper.ExecuteProgress += (sender, e) => _messengerService.Send(new InstallerProgressMessage(e.OverallPercentage, $"Applying {e.PackageId}"));
            _bootstrapper.ApplyComplete += OnApplyComplete;
        }

        public bool UpgradeMode { get; private set; }

        public void Install() => Install(false);

        public void Install(bool installSimulatorDriver)
        {
            // Set before planning so the plan sees the choice; the parameterless Install passes
            // false, which gives "0".
            _bootstrapper.Engine.StringVariables["InstallSimulatorDriver"] = installSimulatorDriver ? "1" : "0";
            Plan(LaunchAction.Install);
        }

        public void Uninstall() => Plan(LaunchAction.Uninstall);

        public void RegisterStep(InstallationStep step, bool addFirst)
        {
            if (addFirst)
            {
                _steps.Insert(0, step);
            }
            else
            {
                _steps.Add(step);
            }
        }

        private void Plan(LaunchAction action)
        {
            _logger.Info($"Planning {action}.");
            // Kept so that OnApplyComplete can tell install from uninstall, because only install
            // runs the steps.
            _action = action;
            _bootstrapper.Engine.Plan(action);
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // Burn status codes are HRESULTs, so any negative value is a failure.
            if (e.Status < 0)
            {
                _logger.Warn($"Planning failed with status 0x{e.Status:X8}.");
                _stateMachine.Fire(InstallerTriggers.Crash);
                return;
            }

            _bootstrapper.Engine.Apply(IntPtr.Zero);
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            if (e.Status < 0)
            {
                _logger.Warn($"Applying failed with status 0x{e.Status:X8}.");
                _stateMachine.Fire(InstallerTriggers.Crash);
                return;
            }

            // ToList forces every step to run, even after one fails, and collects the failures.
            // For example, steps A, B and C where B returns false give failed = [B], and C has
            // still run.
            var failed = _action == LaunchAction.Install ? _steps.Where(step => !RunStep(step)).ToList() : new List<InstallationStep>();
            if (failed.Any())
            {
                _logger.Warn($"Steps failed: {string.Join(", ", failed.Select(step => step.Name))}.");
                _stateMachine.Fire(InstallerTriggers.Crash);
                return;
            }

            // Falls back to Applied when the engine asks for a restart but the state machine
            // cannot take RequireReboot from its current state.
            var restart = e.Restart == ApplyRestart.RestartRequired && _stateMachine.CanFire(InstallerTriggers.RequireReboot);
            _stateMachine.Fire(restart ? InstallerTriggers.RequireReboot : InstallerTriggers.Applied);
        }

        private bool RunStep(InstallationStep step)
        {
            _logger.Info($"Running step \"{step.Name}\".");
            if (step.ProcessProgress)
            {
                _messengerService.Send(new InstallerProgressMessage(100, step.Name));
            }

            return step.Execute();
        }
    }
}
