using LogLevel = Valviza.Interop.LogLevel;

namespace JaltaVan.Valviza.Devices.Interop.Logging
{
    /// <summary>Logger for use during interface with JaltaVan driver. Also serves as the common ancestor.</summary>
    public interface ILogEntry
    {
        /// <summary>Class Identifier for which Action is currently performed.</summary>
        string Action { get; set;}
        
        /// <summary>Class Identifier for what where the Action results.</summary>
        string Data { get; set;}
        
        /// <summary>Class Identifier for what type of information was passed. </summary>
        string InfoType { get; set;}
        
        /// <summary>Gets the Severity Level</summary>
        LogLevel LogLevel { get;}

        /// <summary>
        /// Gives a format-able string for the output in the logfile
        /// that is displayed in the Action Log window in Lab
        /// </summary>
        /// <param name="source">Source Class Identifier.</param>
        /// <returns>Log message string with Source, Action and NewLine added by default</returns>
        string GetLogMessage(string source);
    }
}
