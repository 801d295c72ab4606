using System.Management;
using System.ServiceProcess;

namespace JaltaVan.Mix2WinNext.Setup.UI
{
    /// <summary>
    /// Finds the Windows services of M2W V18: the services of its SQL Server instance MIX2WINNXT.
    /// </summary>
    public static class ServiceHelper
    {
        public static ManagementObjectCollection GetM2WV18Services()
        {
            // Matches service names ending in $MIX2WINNXT, the form SQL Server uses for the
            // services of a named instance.
            using (var searcher = new ManagementObjectSearcher("SELECT Name, StartMode FROM Win32_Service WHERE Name LIKE '%$MIX2WINNXT'"))
            {
                return searcher.Get();
            }
        }

        public static bool M2WV18ServiceIsRunning(string name)
        {
            using (var service = new ServiceController(name))
            {
                // Only Running counts; pending states return false. A service name that does not
                // exist throws when Status is read.
                return service.Status == ServiceControllerStatus.Running;
            }
        }
    }
}
