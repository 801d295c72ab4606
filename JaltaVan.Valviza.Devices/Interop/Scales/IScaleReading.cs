using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Scales;


namespace JaltaVan.Valviza.Devices.Interop.Scales
{
    /// <summary>
    /// One reading from a scale. ScaleValue is expressed in ScaleUnit; use ScaleValueByUnit for
    /// another unit. UnknownScaleUnit and ScaleErrorMessage carry the details when the unit is not
    /// recognised or the reading failed.
    /// </summary>
    public interface IScaleReading
    {
        /// <summary>Gets whether a reading can be made with the scale.</summary>
	    bool ScaleReadingAvailable { get; }					
	    
	    /// <summary>Gets the state of the scale device.</summary>
	    ScaleState ScaleStatus { get; }						

        /// <summary>Get the weight of the scale read out, use 'ConvertToWeightUnits' for readout in a specific unit.</summary>
	    double ScaleValue { get; }							

        /// <summary>Gets the scale reading unit.</summary>
	    WeightUnits ScaleUnit { get; }						

	    /// <summary>Gets the unknown scale unit.</summary>
	    string UnknownScaleUnit { get; }					

        /// <summary>Get the current scale readout in a selected weight unit.</summary>
        /// <param name="requestedUnit">Indicates the requested unit to convert the readout to.</param>
        double ScaleValueByUnit(ConvertToWeightUnits requestedUnit);

	    /// <summary>Get the error message if the Scale Reading could not be read due to an error.</summary>
	    string ScaleErrorMessage { get; }
    }
}
