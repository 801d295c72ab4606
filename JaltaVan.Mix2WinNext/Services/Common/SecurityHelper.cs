/*
 * Reports whether processes with both given names are running. When a debugger is attached, it
 * returns true without checking any processes.
 */
using System.Diagnostics;
using System.Linq;
using JaltaVan.Mix2WinNext.Services.Contracts.Common;

namespace JaltaVan.Mix2WinNext.Services.Common
{
    public class SecurityHelper : ISecurityHelper
    {
        public bool IsSymantecRunning()
        {
            if (Debugger.IsAttached)
                return true;

            Process[] ccSvcHstProcesses = Process.GetProcessesByName("ccSvcHst");
            Process[] sisIpsServiceProcesses = Process.GetProcessesByName("SISIPSService");

            return ccSvcHstProcesses.Any() && sisIpsServiceProcesses.Any();
        }
    }
}
