namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings
{
    /// <summary>Settings for the film applicator run.</summary>
    public interface IRunSettings
    {
        /// <summary>Gets/Sets the run start position in micrometers.</summary>
        int RunStartPositionMuMeter { get; set;}
    	
        /// <summary>Gets/Sets the run stop position in micrometers.</summary>
        int RunStopPositionMuMeter { get; set;}
    	
        /// <summary>Get/Sets the speed of the carrier during a run in micrometers per second.</summary>
        int RunSpeedMuMeterPerSecond { get; set;}
    	
        /// <summary>
        /// Gets/Sets the speed of the carrier when jogging from left to right (or right to left when directions are switched).
        /// </summary>
        int JogSpeedLeftToRightMuMeterPerSecond { get; set;}
    	
        /// <summary>
        /// Gets/Sets the speed of the carrier when jogging from right to left (or left to right when directions are switched).
        /// </summary>
        int JogSpeedRightToLeftMuMeterPerSecond { get; set;}
    	
        /// <summary>Gets/Sets if the applicator should returned to the start position after a run is successfully completed.</summary>
        Enumerations.OperationalStates AutoReturn { get; set;}		
    	
        /// <summary>Gets/Sets the vacuum state. If set to automatic the vacuum pump is enabled when a film is in the applicator.</summary>
        Enumerations.VacuumStates VacuumState { get; set;}			
    }
}
