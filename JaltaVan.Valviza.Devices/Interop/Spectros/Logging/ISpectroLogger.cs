namespace JaltaVan.Valviza.Devices.Interop.Spectros.Logging
{
    /// <summary>Logger for use during interface with JaltaVan driver. Also serves as the common ancestor.</summary>
    public interface ISpectroLogger
    {
        /// <summary>
        /// Closes the log.
        /// </summary>
        void Close();
        /// <summary>
        /// Appends one entry to the log.
        /// </summary>
        void Log(ISpectroLogEntry logData);
    }
}
