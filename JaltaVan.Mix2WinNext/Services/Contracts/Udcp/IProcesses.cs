/*
 * Wraps system processes: it finds running processes by name, checks whether a named process is
 * running, and starts a file, reporting success as a bool.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System.Diagnostics;
    
    public interface IProcesses
    {
        Process[] GetRunningProcessesByName(string processName);
        bool StartProcess(string fileName);
        bool IsNamedProcessRunning(string processName);
    }
}
