namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Interface for getting hardware and software information.
    /// </summary>
    public interface IComputerInfo
    {
        /// <summary>
        /// Gets information about the available physical memory.
        /// </summary>
        string AvailablePhysicalMemory { get; }
        
        /// <summary>
        /// Gets information about the available disk size.
        /// </summary>
        string AvailableDiskSize { get; }
        
        /// <summary>
        /// Gets information about the available virtual memory.
        /// </summary>
        string AvailableVirtualMemory { get; }
        
        /// <summary>
        /// Gets information about the cpu.
        /// </summary>
        string CpuName { get; }
        
        /// <summary>
        /// Gets information about the default printer.
        /// </summary>
        string DefaultPrinter { get; }

        /// <summary>
        /// Gets information about the default printer status.
        /// </summary>
        string DefaultPrinterStatus { get; }

        /// <summary>
        /// Gets information about the local ip address.
        /// </summary>
        string LocalIpAddress { get; }
        
        /// <summary>
        /// Gets information about the hostname.
        /// </summary>
        string HostName { get; }
        
        /// <summary>
        /// Gete information about the operating system.
        /// </summary>
        string OsName { get; }
        
        /// <summary>
        /// Gets information about the total disk size.
        /// </summary>
        string TotalDiskSize { get; }
        
        /// <summary>
        /// Gets information about the total physical memory.
        /// </summary>
        string TotalPhysicalMemory { get; }
        
        /// <summary>
        /// Gets information about the total virtual memory.
        /// </summary>
        string TotalVirtualMemory { get; }
    }
}
