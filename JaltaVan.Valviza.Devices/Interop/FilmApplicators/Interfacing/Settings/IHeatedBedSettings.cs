using System;


namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing.Settings
{
    /// <summary>
    /// Temperature should stay within the heated bed range that the applicator features report.
    /// </summary>
    public interface IHeatedBedSettings
    {
        /// <summary>Gets/Sets the desired temperature.</summary>
        int Temperature { get; set;}
    	
        /// <summary>Gets/Sets the shut off delay time.</summary>
        TimeSpan AutoShutoff { get; set;}
    	
        /// <summary>Gets/Sets the state of the heater.</summary>
        Enumerations.OperationalStates State { get; set;}
    }
}
