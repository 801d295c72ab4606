namespace JaltaVan.Valviza.Devices.Interop.Processing
{
    /// <summary>
    /// Event data for a device action: whether it succeeded, and whether instructions or a last
    /// error are available to fetch.
    /// </summary>
    public interface IDeviceEventArgs
    {
        /// <summary>
        /// Returns True if instruction(s) are available
        /// </summary>
        bool InstructionsAvailable { get;}
        
        
        /// <summary>
        /// Returns True if a last error is available
        /// </summary>
        bool LastErrorAvailable { get; }
        
        
        /// <summary>
        /// Should return true if the last performed action succeeded
        /// </summary>
        bool Success {  get;}
    }
}
