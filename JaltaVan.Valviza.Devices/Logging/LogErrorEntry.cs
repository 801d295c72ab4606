using Valviza.Interop;

namespace JaltaVan.Valviza.Devices.Logging
{
    /// <summary>
    /// Log information entry. Almost like a structure but with a log string 
    /// inside the value.
    /// </summary>
    internal class LogErrorEntry : LogInfoEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogErrorEntry"/> class.
        /// </summary>
        /// <param name="action">Action of entry.</param>
        /// <param name="infoType">Information type of entry.</param>
        /// <param name="data">Extra data associated with entry.</param>
        internal LogErrorEntry(string action, string infoType, string data)
            : base(action, infoType, data)
        {
            // This overrides the INFO level set by the base class, so this entry is filtered as
            // ERROR. Everything else behaves like LogInfoEntry.
            this._level = LogLevel.ERROR;
        }
    }
}
