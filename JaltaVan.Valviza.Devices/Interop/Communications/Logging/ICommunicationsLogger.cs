namespace JaltaVan.Valviza.Devices.Interop.Communications.Logging
{
    /// <summary>
    /// Logger for use during interface with JaltaVan driver.
    /// Also serves as the common ancestor.
    /// </summary>
    public interface ICommunicationsLogger
    {
        /// <summary>
        /// Closes the log file.
        /// </summary>
        void Close();

        /// <summary>
        /// Logs to the log file.
        /// </summary>
        /// <param name="logData">The log data.</param>
        void Log(ICommunicationsLogEntry logData);
    }
}
