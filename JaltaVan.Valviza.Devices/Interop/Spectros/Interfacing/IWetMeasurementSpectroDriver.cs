/*
 * Adds two read-write flags on top of the full spectro driver contract.
 */
namespace JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing
{
    public interface IWetMeasurementSpectroDriver : ISpectroDriver
    {

        bool IncludeWetMeasurement { get; set; }
        
        bool IsSapphireReferenceMeasurement { get; set; }
        
    }
}
