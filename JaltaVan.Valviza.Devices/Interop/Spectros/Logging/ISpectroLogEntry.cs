namespace JaltaVan.Valviza.Devices.Interop.Spectros.Logging
{   /// <summary>Log entry data.</summary>
    /// <summary>
    /// Log entry for spectro drivers. Unlike ILogEntry, it carries no log level.
    /// </summary>
    public interface ISpectroLogEntry
    {
        /// <summary>Class Identifier for which Action is currently performed.</summary>
        string Action { get; set;}
        /// <summary>Class Identifier for what where the Action results.</summary>
        string Data { get; set;}
        /// <summary>Class Identifier for what type of information was passed.</summary>
        string InfoType { get; set;}
    }
} 
