using Valviza.Interop;


namespace JaltaVan.Valviza.Devices.Interop.Communications.Logging
{
    /// <summary>
    /// Communications device log entry data.
    /// </summary>
    public interface ICommunicationsLogEntry
    {
        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        string Action { get; set; }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        string Data { get; set; }
        /// <summary>
        /// Gets or sets the type of the info.
        /// </summary>
        /// <value>
        /// The type of the info.
        /// </value>
        string InfoType { get; set; }
        /// <summary>
        /// Gets the log level.
        /// </summary>
        /// <value>
        /// The log level.
        /// </value>
        LogLevel LogLevel { get; }
    }
}
