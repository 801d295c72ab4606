/*
 * Supplies the license text, read from an embedded RTF resource, and a command that fires
 * LicenseAccepted on the installer state machine.
 */
using System.IO;
using System.Reflection;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class LicenseViewModel : InstallerViewModel
    {
        public LicenseViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine)
            : base(stateMachine)
        {
        }

        /// <summary>
        /// The resource is read again on every get, and the resource name must match the manifest
        /// name of the embedded file.
        /// </summary>
        public string License
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                const string resourceName = "JaltaVan.Mix2WinNext.Setup.UI.Resources.license.rtf";

                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public ICommand NextCommand => StateMachine.CreateCommand(InstallerTriggers.LicenseAccepted);
    }
}
