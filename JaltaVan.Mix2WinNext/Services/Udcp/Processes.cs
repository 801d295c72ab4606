/*
 * Wraps System.Diagnostics.Process to look up running driver processes by name and to launch the
 * driver by path.
 */
using System;
using System.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    /// <summary>
    /// Finds and starts the processes of the dispenser driver.
    /// </summary>
    public class Processes : IProcesses
    {
        public Process[] GetRunningProcessesByName(string processName)
        {
            return Process.GetProcessesByName(processName);
        }

        public bool StartProcess(string fileName)
        {
            try
            {
                // Process.Start returns null when it starts no new process; that counts as a
                // failure, like the three exceptions caught below. Any other exception reaches the
                // caller.
                return Process.Start(fileName) != null;
            }
            catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception || e is System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        public bool IsNamedProcessRunning(string processName)
        {
            // The name must be given without folder or extension.
            return GetRunningProcessesByName(processName).Length > 0;
        }
    }
}
