/*
 * Reports on the M2W V18 Windows services found through WMI. DisableV18Services builds a status
 * text that lists each service's name, running state and startup mode, then sets
 * V18ServicesDisabled so the view re-reads the Next command.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.ServiceProcess;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using GalaSoft.MvvmLight.Command;
using Stateless;
using Environment = System.Environment;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class V18ServicesViewModel : InstallerViewModel
    {
        private string _status;
        private bool _v18ServicesDisabled;

        public V18ServicesViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine) : base(stateMachine)
        {
            // Set on the field directly because the Status setter would query the services.
            _status = "Looking for M2W V18 services...";
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Every assignment appends two newlines and a fresh service list, so each set
                // queries WMI again.
                _status = $"{value}{Environment.NewLine}{Environment.NewLine}{GetV18ServiceOverview()}";
                RaisePropertyChanged();
            }
        }

        public bool V18ServicesDisabled
        {
            get
            {
                return _v18ServicesDisabled;
            }
            set
            {
                _v18ServicesDisabled = value;
                // Notifies NextCommand, not this property, so the view fetches a new command.
                RaisePropertyChanged("NextCommand");
            }
        }

        public void DisableV18Services()
        {
            try
            {
                // The overview is built here and again in the Status setter, so the services are
                // queried twice.
                if (!string.IsNullOrEmpty(GetV18ServiceOverview()))
                {
                    Status = "M2W V18 services status:";
                }
                else
                {
                    Status = "No M2W V18 services were found.";
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is Win32Exception || ex is NotSupportedException)
            {
                // Written to the field to bypass the setter, which would query the services again
                // and could throw the same error.
                _status = $"Seems something went wrong trying to stop M2W V18 services. Error: {ex.Message}";
                RaisePropertyChanged("Status");
            }
            finally
            {
                // Runs in every case, including errors, so Next is always refreshed.
                V18ServicesDisabled = true;
            }
        }

        private string GetV18ServiceOverview()
        {
            // Stays empty when no services are found; the caller uses that to choose the "none
            // found" message.
            string v18ServiceOverview = "";
            var v18Services = ServiceHelper.GetM2WV18Services();

            foreach (ManagementObject service in v18Services)
            {
                var isRunning = ServiceHelper.M2WV18ServiceIsRunning(service.Properties["Name"].Value.ToString());
                // Adds one line per service, such as "Name: Running=True, Startup Type=Auto".
                v18ServiceOverview +=
                    $"{service.Properties["Name"].Value}: Running={isRunning}, Startup Type={service.Properties["StartMode"].Value}{Environment.NewLine}";
            }

            return v18ServiceOverview;
        }

        public ICommand NextCommand => StateMachine.CreateCommand(InstallerTriggers.V18ServicesDisabled);
    }
}
