/*
 * Gathers details about the local machine as display strings. Most values come from WMI through
 * the injected query handler; the rest come from the drive holding the entry assembly, DNS, the
 * network interfaces and the default printer settings. OS name, CPU name, disk sizes and memory
 * totals are built on first read and kept in fields. The Win32_OperatingSystem query runs once,
 * and its list feeds both the OS name and every memory getter. Missing WMI values give empty
 * strings, and an unmatched printer status gives Unknown.
 */
namespace JaltaVan.Mix2WinNext.Services.Info
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Security.Principal;
    using System.Windows;
    using JaltaVan.Mix2WinNext.Services.Contracts.Info;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// Contains details about the computer system.
    /// </summary>
    public class ComputerInfo : IComputerInfo
    {
        /// <summary>
        /// All WMI access in this class goes through this handler.
        /// </summary>
        private readonly IManagementObjectQueryHandler _managementObjectQueryHandler;
        private string _osName;
        private string _cpuName;
        private string _availableDiskSize;
        private string _totalDiskSize;
        private string _totalPhysicalMemory;
        private string _totalVirtualMemory;
        private DriveInfo _mix2WinNextDriveInfo;

        /// <summary>
        /// Holds the materialized Win32_OperatingSystem results, shared by GetOsName and
        /// GetMemoryAmount.
        /// </summary>
        private IList<IManagementObjectAccessor> _operatingSystemManagementObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComputerInfo"/> class.
        /// </summary>
        /// <param name="managementObjectQueryHandler">The <see cref="IManagementObjectQueryHandler"/> managementObjectQueryHandler.</param>
        public ComputerInfo( IManagementObjectQueryHandler managementObjectQueryHandler)
        {
            _managementObjectQueryHandler = managementObjectQueryHandler;
        }

        /// <summary>
        /// Gets the Operating System name.
        /// </summary>
        public string OsName
        {
            get
            {
                // GetOsName returns an empty string rather than null, so even an empty result is
                // cached and the query is not repeated.
                return _osName ?? (_osName = GetOsName());
            }
        }

        /// <summary>
        /// Gets the CPU name.
        /// </summary>
        public string CpuName
        {
            get
            {
                return _cpuName ?? (_cpuName = GetCpuName());
            }
        }

        /// <summary>
        /// Gets the available disk size.
        /// </summary>
        public string AvailableDiskSize
        {
            get
            {
                // AvailableFreeSpace is in bytes and is integer-divided twice; for example,
                // 10737418240 bytes gives "10240 MB". The value is cached on first read.
                return _availableDiskSize ?? (_availableDiskSize = $"{Mix2WinNextDriveInfo.AvailableFreeSpace / 1024 / 1024} MB");
            }
        }

        /// <summary>
        /// Gets the total disk size.
        /// </summary>
        public string TotalDiskSize
        {
            get
            {
                return _totalDiskSize ?? (_totalDiskSize = $"{Mix2WinNextDriveInfo.TotalSize / 1024 / 1024} MB");
            }
        }

        /// <summary>
        /// Gets the total physical memory.
        /// </summary>
        public string TotalPhysicalMemory
        {
            get
            {
                // WMI reports these memory properties in kilobytes, which GetMemoryAmount turns
                // into megabytes.
                return _totalPhysicalMemory ?? (_totalPhysicalMemory = GetMemoryAmount("TotalVisibleMemorySize"));
            }
        }

        /// <summary>
        /// Gets the available physical memory.
        /// </summary>
        public string AvailablePhysicalMemory
        {
            get
            {
                // This value has no cache field of its own and goes through GetMemoryAmount on
                // each read.
                return GetMemoryAmount("FreePhysicalMemory");
            }
        }

        /// <summary>
        /// Gets the total virtual memory.
        /// </summary>
        public string TotalVirtualMemory
        {
            get
            {
                return _totalVirtualMemory ?? (_totalVirtualMemory = GetMemoryAmount("TotalVirtualMemorySize"));
            }
        }

        /// <summary>
        /// Gets the available virtual memory.
        /// </summary>
        public string AvailableVirtualMemory
        {
            get
            {
                return GetMemoryAmount("FreeVirtualMemory");
            }
        }

        /// <summary>
        /// Gets the ip address.
        /// </summary>
        public string LocalIpAddress
        {
            get
            {
                // The address is looked up again on every read.
                return GetLocalIpAddress();
            }
        }

        /// <summary>
        /// Gets the host name.
        /// </summary>
        public string HostName
        {
            get
            {
                return Dns.GetHostName();
            }
        }

        /// <summary>
        /// Gets the Default Printer
        /// </summary>
        public string DefaultPrinter
        {
            get
            {
                // A new PrinterSettings instance starts out pointing at the system default
                // printer, so PrinterName gives its name.
                var printerSettings = new System.Drawing.Printing.PrinterSettings();
                return printerSettings.PrinterName;
            }
        }

        /// <summary>
        /// Gets the status of the default printer.
        /// </summary>
        public string DefaultPrinterStatus
        {
            get
            {
                return GetDefaultPrinterStatus();
            }
        }

        private DriveInfo Mix2WinNextDriveInfo
        {
            // The root of the entry assembly's path, so an executable under C:\Apps gives the C:\
            // drive.
            get { return _mix2WinNextDriveInfo ?? (_mix2WinNextDriveInfo = new DriveInfo(Path.GetPathRoot(Assembly.GetEntryAssembly().Location))); }
        }

        private IList<IManagementObjectAccessor> OperatingSystemManagementObjects
        {
            get
            {
                // ToList matters because ExecuteQuery is a lazy iterator; without it, each Select
                // in GetOsName would run the WMI query again.
                return _operatingSystemManagementObjects ??
                       (_operatingSystemManagementObjects = _managementObjectQueryHandler.ExecuteQuery("SELECT * FROM Win32_OperatingSystem").ToList());
            }
        }

        private IManagementObjectAccessor DefaultPrinterManagementObject
        {
            get
            {
                // Doubles backslashes and escapes single quotes so the name is valid inside a WQL
                // string literal; a null printer name becomes an empty string, giving the pattern
                // '%'.
                var printerName = (DefaultPrinter ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                // The leading % matches any printer whose name ends with the default printer's
                // name.
                var printerStatusQuery = "SELECT * from Win32_Printer WHERE Name LIKE '%" + printerName + "'";
                // Yields null when no printer matches, which GetDefaultPrinterStatus handles with
                // its null-conditional call.
                return _managementObjectQueryHandler.ExecuteQuery(printerStatusQuery).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the name of the os.
        /// </summary>
        /// <returns>OS info.</returns>
        private string GetOsName()
        {
            // Each property is read from the first result; the as casts yield null when the
            // property is absent or has another type.
            var name = OperatingSystemManagementObjects.Select(x => x.GetPropertyValue("Caption")).FirstOrDefault() as string;
            var spMajorVersion = OperatingSystemManagementObjects.Select(x => x.GetPropertyValue("ServicePackMajorVersion")).FirstOrDefault() as ushort?;
            var spMinorVersion = OperatingSystemManagementObjects.Select(x => x.GetPropertyValue("ServicePackMinorVersion")).FirstOrDefault() as ushort?;
            var osVersion = OperatingSystemManagementObjects.Select(x => x.GetPropertyValue("Version")).FirstOrDefault() as string;

            var osName = string.Empty;

            if (!string.IsNullOrWhiteSpace(name))
            {
                osName += name;

                if (spMajorVersion.HasValue)
                {
                    // Example: caption "Name", service pack 2.1 and version "V" give "Name SP 2.1
                    // (V)"; without a minor version it reads "Name SP 2 (V)".
                    osName += spMinorVersion.HasValue ? $" SP {spMajorVersion}.{spMinorVersion}" : $" SP {spMajorVersion}";
                }

                if (!string.IsNullOrWhiteSpace(osVersion))
                {
                    osName += $" ({osVersion})";
                }
            }

            // Empty when the caption is blank, even if the version properties are present.
            return osName;
        }

        /// <summary>
        /// Gets the name of the cpu.
        /// </summary>
        /// <returns>CPU info.</returns>
        private string GetCpuName()
        {
            // This query is not cached, but ToList makes the three property reads below share a
            // single query.
            var managementObjectAccessors = _managementObjectQueryHandler.ExecuteQuery("SELECT * FROM Win32_Processor").ToList();

            var manufacturer = managementObjectAccessors.Select(x => x.GetPropertyValue("Manufacturer")).FirstOrDefault() as string;
            var currentSpeed = managementObjectAccessors.Select(x => x.GetPropertyValue("CurrentClockSpeed")).FirstOrDefault() as uint?;
            var name = managementObjectAccessors.Select(x => x.GetPropertyValue("Name")).FirstOrDefault() as string;

            var processorName = string.Empty;

            if (!string.IsNullOrWhiteSpace(manufacturer))
            {
                processorName += manufacturer;
            }

            if (currentSpeed.HasValue)
            {
                if (!string.IsNullOrWhiteSpace(processorName))
                {
                    processorName += " ";
                }

                // Example: manufacturer "M", speed 2400 and name "N" give "M 2400 MHz (N)"; a
                // missing manufacturer gives "2400 MHz (N)" with no leading space.
                processorName += $"{currentSpeed} MHz";
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                if (!string.IsNullOrWhiteSpace(processorName))
                {
                    processorName += " ";
                }

                processorName += $"({name})";
            }

            return processorName;
        }

        /// <summary>
        /// Gets the memory amount.
        /// </summary>
        /// <param name="wmiMemoryName">Name of the wmi memory.</param>
        /// <returns>Memory amount.</returns>
        private string GetMemoryAmount(string wmiMemoryName)
        {
            // A missing property or one not typed as ulong gives null, so the method returns an
            // empty string.
            var memAmount = OperatingSystemManagementObjects?.Select(opmos => opmos.GetPropertyValue(wmiMemoryName)).FirstOrDefault() as ulong?;

            var memString = string.Empty;

            if (memAmount.HasValue)
            {
                // Example: 8388608 KB gives "8192 MB"; the division truncates, so 1500 KB gives "1
                // MB".
                memString += $"{memAmount / 1024} MB";
            }

            return memString;
        }

        /// <summary>
        /// Gets the local ip addresss.
        /// </summary>
        /// <returns>IP address.</returns>
        private static string GetLocalIpAddress()
        {
            var ip = string.Empty;

            // Returns an empty string when no network is available.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                var ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
                // Takes the first IPv4 address and skips IPv6 entries; an empty string is returned
                // if there is none.
                var address = ipHostEntry?.AddressList.FirstOrDefault(ip2 => ip2.AddressFamily == AddressFamily.InterNetwork);

                if (address != null)
                {
                    ip = address.ToString();
                }
            }

            return ip;
        }

        /// <summary>
        /// Returns the status of the default printer
        /// </summary>
        /// <returns>The default printer status.</returns>
        private string GetDefaultPrinterStatus()
        {
            var defaultPrinterStatus = DefaultPrinterManagementObject?.GetPropertyValue("PrinterStatus") as ushort?;
            var result = "Unknown";

            // Covers no matching printer, a missing property or a value not typed as ushort.
            if (!defaultPrinterStatus.HasValue)
            {
                return result;
            }

            // Codes 3 to 6 map to Online and codes 1 and 7 to Offline; any other code gives
            // Unknown.
            switch (defaultPrinterStatus)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                    result = "Online";
                    break;
                case 1:
                case 7:
                    result = "Offline";
                    break;
                default:
                    result = "Unknown";
                    break;
            }

            return result;
        }
    }
}
