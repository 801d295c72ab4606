using JaltaVan.Valviza.Devices.Interop.Communications;



namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings
{
    /// <summary>
    /// Connection settings of a film applicator. ConnectionDevice applies when AutoDetectPort is
    /// false, and ConnectionTrials sets the number of connect attempts per action.
    /// </summary>
    public interface IConnectionSettings
    {
	    /// <summary>Gets/Sets the connection device class.</summary>
	    ParameterEnumerations.ConnectionDeviceClasses ConnectionDevice { get; set;}		

	    /// <summary>Id of the device.</summary>
	    string ConnectionDeviceid { get; set;}	
	
	    /// <summary>'True'=automatically setup, 'False'=manual as specified in ConnectionDevice</summary>
	    bool AutoDetectPort { get; set;}

	    /// <summary>Number of connect trials on each connection action</summary>
	    int ConnectionTrials { get; set;}					
    }
}
