/*
 * Configures the shared simulated-spectro base for a device that returns one reflectance set. The
 * constructor copies this class's constants and its two preset measurements into inherited
 * members, and the base class does the simulation with those values. The two presets differ only
 * in their main reflections, normal or error defaults. Both leave ReflectionsSCE null and share
 * the same default Lab values.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_Simulated450Device_Driver
{
    public class Simulated450Device : SPM_Simulated_Driver
    {
        private const int LowNumberOfReflectanceColumns = 16;

        private const int HighNumberOfReflectanceColumns = 31;

        private const int NumberOfReflectances = 1;

        private const string FileName = "Simulated450.csv";
        /// <summary>
        /// Preset handed to the base as DefaultMeasurement. ReflectionsSCE is null, in step with
        /// NumberOfReflectances being 1.
        /// </summary>
        private readonly SPM_SimulatedDevice_Helpers.TestMeasurement _defaultMeasurementSimulated450Device =
            new SPM_SimulatedDevice_Helpers.TestMeasurement()
            {
                Reflections = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultReflection,
                ReflectionsSCE = null,
                LabD6510 = JaltaVan.Valviza.Devices.Spectros.SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultLab6510
            };
        private readonly SPM_SimulatedDevice_Helpers.TestMeasurement _errorDefault450Measurement =
        new SPM_SimulatedDevice_Helpers.TestMeasurement()
        {
            Reflections = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.ErrorDefaultReflection,
            ReflectionsSCE = null,
            LabD6510 = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultLab6510
        };
        public Simulated450Device()
        {
            NumberOfSimulatedReflectionsReturned = NumberOfReflectances;
            FileNameCsv = FileName;
            DefaultMeasurement = _defaultMeasurementSimulated450Device;
            ErrorDefaultMeasurement = _errorDefault450Measurement;
            
            // Column bounds 16 and 31 are passed unchanged; the two-set simulated device uses 32
            // and 62 instead.
            LowCountNumber = LowNumberOfReflectanceColumns;
            HighCountNumber = HighNumberOfReflectanceColumns;
        }
    }
}
