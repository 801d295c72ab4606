// Stands in for System.Data.SqlLocalDb 1.x (SqlLocalDbApi, ISqlLocalDbInstanceInfo), the wrapper of the native SQL
// Server LocalDB instance API, which is not served here and cannot run off Windows. It reads from the registry, as
// LocalDB registers them, whether LocalDB is installed and whether an instance exists (none here); it refuses to
// create, share, start or stop an instance. Only the members the database controller (017) calls.
using System;
using System.Linq;
using Microsoft.Win32;

namespace System.Data.SqlLocalDb
{
    /// <summary>
    /// Information about a SQL Server LocalDB instance.
    /// </summary>
    public interface ISqlLocalDbInstanceInfo
    {
        /// <summary>Gets a value indicating whether the instance exists.</summary>
        bool Exists { get; }

        /// <summary>Gets a value indicating whether the instance is running.</summary>
        bool IsRunning { get; }

        /// <summary>Gets a value indicating whether the instance is shared.</summary>
        bool IsShared { get; }
    }

    /// <summary>
    /// The SQL Server LocalDB instance API.
    /// </summary>
    public static class SqlLocalDbApi
    {
        /// <summary>
        /// Gets the latest installed version of SQL Server LocalDB.
        /// </summary>
        /// <exception cref="InvalidOperationException">No version of SQL Server LocalDB is installed.</exception>
        public static string LatestVersion
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server Local DB\Installed Versions"))
                {
                    var latest = key?.GetSubKeyNames().Where(v => Version.TryParse(v, out _)).OrderBy(Version.Parse).LastOrDefault();
                    return latest ?? throw new InvalidOperationException($"No instances of SQL Server LocalDB are installed on {Environment.MachineName}.");
                }
            }
        }

        /// <summary>
        /// Gets information about the named instance; it exists when LocalDB has registered it for the current user.
        /// </summary>
        public static ISqlLocalDbInstanceInfo GetInstanceInfo(string instanceName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\UserInstances"))
            {
                var exists = key != null && key.GetSubKeyNames().Any(
                    id => string.Equals(key.OpenSubKey(id)?.GetValue("InstanceName") as string, instanceName, StringComparison.OrdinalIgnoreCase));
                return new InstanceInfo(exists);
            }
        }

        /// <summary>Creates the named instance: refused here.</summary>
        public static void CreateInstance(string instanceName) => Refuse("create", instanceName);

        /// <summary>Shares the named instance under a shared name: refused here.</summary>
        public static void ShareInstance(string instanceName, string sharedInstanceName) => Refuse("share", instanceName);

        /// <summary>Starts the named instance: refused here.</summary>
        public static string StartInstance(string instanceName) => Refuse("start", instanceName);

        /// <summary>Stops the named instance: refused here.</summary>
        public static void StopInstance(string instanceName) => Refuse("stop", instanceName);

        private static string Refuse(string operation, string instanceName)
        {
            throw new PlatformNotSupportedException(
                $"Cannot {operation} the SQL Server LocalDB instance \"{instanceName}\": the SQL Server LocalDB instance API is not available on this platform.");
        }

        private sealed class InstanceInfo : ISqlLocalDbInstanceInfo
        {
            public InstanceInfo(bool exists)
            {
                this.Exists = exists;
            }

            public bool Exists { get; }

            public bool IsRunning => false;

            public bool IsShared => false;
        }
    }
}
