using LogLevel = Valviza.Interop.LogLevel;

namespace JaltaVan.Valviza.Devices.Interop.Logging
{
    /// <summary>Logger for use during interface with Jaltavan driver.</summary>
    public interface IDeviceLogger
    {
        /// <summary>Logging level to use for logging to file.</summary>
        LogLevel Level { get; set; }

        /// <summary>Method for appending the log to file.</summary>
        /// <param name="logData">Information to append to the log file.</param>
        /// <param name="category">The log file category to write to</param>
        void Log(ILogEntry logData, string category);
    }
}
