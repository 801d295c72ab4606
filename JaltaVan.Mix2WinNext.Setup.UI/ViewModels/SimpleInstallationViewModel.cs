/*
 * Runs a simple install or uninstall and shows its progress. The constructor subscribes to
 * installer progress messages that feed Status and Progress. For an install, Execute turns each
 * "-command=parameter" argument into an installer step, then installs. Each step passes its
 * command to a lazily built chain of IHandler objects, with relative parameters resolved against
 * the installer's source folder.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Installation;
using JaltaVan.Mix2WinNext.Setup.UI.Messages;
using JaltaVan.Mix2WinNext.Setup.UI.Processing;
using Stateless;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class SimpleInstallationViewModel : InstallerViewModel
    {
        private readonly ILogger _logger;
        private readonly IInstaller _installer;
        private string _status;
        private int _progress;
        /// <summary>
        /// Built on first use by the Handlers property and reused afterward.
        /// </summary>
        private IList<IHandler> _handlers;

        public SimpleInstallationViewModel(ILogger logger, IMessengerService messengerService, IInstaller installer, StateMachine<InstallerStates, InstallerTriggers> stateMachine)
            : base(stateMachine)
        {
            _logger = logger;
            _installer = installer;
            // Messages overwrite Progress and Status, and each setter raises its own change
            // notice.
            messengerService.Register<InstallerProgressMessage>(this, message =>
            {
                Progress = message.Progress;
                Status = message.Status;
            });
        }

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Decides the Description text; it is set only in Execute.
        /// </summary>
        public bool Installing { get; private set; }

        public string Description
        {
            get
            {
                return Installing
                    ? $"This installer will upgrade Mix2WinNext to version {Version}"
                    : $"Uninstalling Mix2WinNext version {Version}";
            }
        }

        public void Execute(InstallerTriggers trigger, IEnumerable<string> commandLineArguments)
        {
            // Install and Continue both install and register the argument steps; every other
            // trigger uninstalls and ignores the arguments.
            if (trigger == InstallerTriggers.Install || trigger == InstallerTriggers.Continue)
            {
                Installing = true;
                ProcessCommandLineArguments(commandLineArguments);

                _logger.Info($"Calling Install() after trigger: {trigger}");
                _installer.Install();
            }
            else
            {
                _logger.Info($"Calling Uninstall() after trigger: {trigger}");
                _installer.Uninstall();
            }
        }

        private void ProcessCommandLineArguments(IEnumerable<string> commandLineArguments)
        {
            try
            {
                // Converts to an array only when needed, so the sequence is enumerated once for
                // Any and once for the loop.
                var commandLineValues = commandLineArguments as string[] ?? commandLineArguments.ToArray();
                if (commandLineValues.Any())
                {
                    // Let's process all arguments if we find them.
                    var validCommandLineArguments = commandLineValues.Where(cla => !string.IsNullOrWhiteSpace(cla));
                    foreach (var args in validCommandLineArguments)
                    {
                        var splitted = args.Split('=');
                        // For "-Profile=main.pro" the split gives ["-Profile", "main.pro"]; the
                        // first part that contains "-" loses every dash, giving "Profile".
                        var command =
                            splitted.FirstOrDefault(p => p.Contains("-"))
                                    ?.Replace("-", string.Empty) ?? string.Empty;
                        // With no "=" the parameter is null, and with several "=" only the last
                        // part is kept: "-a=b=c" gives "c".
                        var parameter = splitted.Length > 1 ? splitted.LastOrDefault() : null;
                        if (!string.IsNullOrWhiteSpace(command))
                        {
                            InstallationStep step = new InstallationStep($"Processing {command.ToLower()}",
                                () => HandleCommandLineArgument(command, parameter));
                            // The step runs HandleCommandLineArgument later, when the installer
                            // executes its steps.
                            _installer.RegisterStep(step, true);
                        }
                    }
                }
                else
                {
                    _logger.Info("No command line arguments were found.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Something went wrong while processing the command line arguments.");
                if (ex.InnerException != null)
                {
                    _logger.LogError(ex.InnerException, "InnerException");
                }
            }
        }

        /// <summary>
        /// Each handler is linked to the one NextOf returns for it, which forms a chain; the last
        /// handler gets no successor.
        /// </summary>
        private IList<IHandler> Handlers
        {
            get
            {
                if (_handlers == null)
                {
                    _handlers = IoC.GetAll<IHandler>().ToList();
                    foreach (var handler in _handlers)
                    {
                        var successor = _handlers.NextOf(handler);
                        if (successor != null)
                        {
                            handler.SetSuccessor(successor);
                        }
                    }
                }

                return _handlers;
            }
        }

        private bool HandleCommandLineArgument(string command, string parameter)
        {
            // Expand relative path.
            try
            {
                if (Handlers != null)
                {
                    _logger.Info($"Trying to handle command \"{command}\" with parameter: \"{parameter}\".");

                    // A relative path such as "cfg\a.pro" is joined to OriginalSourceFolder;
                    // rooted paths and blank parameters pass through unchanged.
                    if (!string.IsNullOrWhiteSpace(parameter) && !Path.IsPathRooted(parameter))
                    {
                        parameter = Path.Combine(InstallerBootstrapper.OriginalSourceFolder, parameter);
                    }

                    // Handling starts at the first handler and moves along the successor chain. If
                    // no handlers are registered, First throws and the catch returns false.
                    var handled = Handlers.First().Handle(command, parameter);
                    _logger.Info(!handled ? $"Command \"{command}\" was not handled." : $"Command \"{command}\" was handled.");

                    return handled;
                }

                _logger.Warn($"No handlers seem available to handle \"{command}\".");
                // Reported as true, so a missing handler does not count as a failed step.
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Something went wrong while trying to handle command \"{command}\".");
                return false;
            }
        }
    }
}
