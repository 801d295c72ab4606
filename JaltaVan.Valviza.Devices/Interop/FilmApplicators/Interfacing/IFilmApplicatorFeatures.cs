namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing
{
    /// <summary>Interface containing the device features.</summary>
    public interface IFilmApplicatorFeatures
    {
        /// <summary>Gets the minimum distance in micrometer.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MinimumDistanceMuMeter { get;}
    	
        /// <summary>Gets the maximum distance in micrometer.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MaximumDistanceMuMeter { get; }
    	
        /// <summary>Gets the minimum speed in micrometer per second.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MinimumSpeedMuMeterPerS { get; }
    	
        /// <summary>Gets the maximum speed in micrometer per second.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MaximumSpeedMuMeterPerS { get; }
    	
        /// <summary>Gets the minimum temperature in celcius.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MinimumHeatedBedTemperatureCelcius { get; }
    	
        /// <summary>Gets the maximum temperature in celcius.</summary>
        /// <returns>
        /// See (aFaFeatures) for details
        /// </returns>
        int MaximumHeatedBedTemperatureCelcius { get; }
    }
}
