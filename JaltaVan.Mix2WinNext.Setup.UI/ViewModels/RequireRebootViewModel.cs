using System.Windows.Input;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using GalaSoft.MvvmLight.Command;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    /// <summary>
    /// Shown when a reboot is required; its Next command ends the installer UI and asks the
    /// bootstrapper for a restart.
    /// </summary>
    public class RequireRebootViewModel : InstallerViewModel
    {
        private readonly BootstrapperApplication _bootstrapper;

        public RequireRebootViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine, BootstrapperApplication bootstrapper)
            : base(stateMachine)
        {
            _bootstrapper = bootstrapper;
        }

        public ICommand NextCommand
        {
            // Each read returns a new RelayCommand that calls Reboot.
            get { return new RelayCommand(() => Reboot()); }
        }

        public void Reboot()
        {
            // The Shutdown handler must be attached before the dispatcher shuts down, so that it
            // sets Result.Restart when the bootstrapper shuts down.
            _bootstrapper.Shutdown += (sender, args) => { args.Result = Result.Restart; };
            System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
        }
    }
}
