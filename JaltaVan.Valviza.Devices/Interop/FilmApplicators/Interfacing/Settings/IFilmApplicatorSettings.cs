using Valviza.Interop;
using JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings;


namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings
{
    /// <summary>
    /// Complete settings of one film applicator. The heated bed, run and connection groups have no
    /// setters, so callers change their members in place instead of replacing a group.
    /// </summary>
    public interface IFilmApplicatorSettings
    {
        /// <summary>Gets/Sets the log level to use when Logging is turned on.</summary>
        LogLevel LogLevel { get; set;}
    	
        /// <summary>Gets/Sets the log folder where the log files is to be written to.</summary>
        string LogFolder { get; set;}
    	
        /// <summary>Gets/Sets the film applicator type of the device.</summary>
        Enumerations.FilmApplicatorDeviceTypes DeviceType { get; set;}				
	    /// <summary>Heated bed settings.</summary>
	    IHeatedBedSettings HeatedBedSettings { get; }						
	    /// <summary>Run settings.</summary>
	    IRunSettings RunSettings { get; }							
	    /// <summary>Connection settings.</summary>
	    IConnectionSettings ConnectionSettings { get; }
    }
}
