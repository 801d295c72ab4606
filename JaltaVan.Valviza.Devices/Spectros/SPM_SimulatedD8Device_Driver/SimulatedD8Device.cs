/*
 * Sets up the shared simulated-spectro base for a device that returns two reflectance sets. The
 * constructor pushes the CSV file name, the count of 2, the column bounds and two preset
 * measurements into inherited members. Unlike the single-set simulated device, both presets fill
 * ReflectionsSCE: the normal one with the default SCE reflections and the error one with the error
 * SCE reflections. Both presets share the default Lab values.
 */
namespace JaltaVan.Valviza.Devices.Spectros.SPM_SimulatedD8Device_Driver
{
    public class SimulatedD8Device: SPM_Simulated_Driver
    {
        /// <summary>
        /// The bounds 32 and 62 are twice the single-set device's 16 and 31, in step with
        /// NumberOfReflectances being 2.
        /// </summary>
        private const int LowNumberOfReflectanceColumns = 32;
        
        private const int HighNumberOfReflectanceColumns = 62;
        
        private const int NumberOfReflectances = 2;
   
        private const string FileName = "SimulatedD8.csv";
        private readonly SPM_SimulatedDevice_Helpers.TestMeasurement _defaultMeasurementSimulatedD8Device =
            new SPM_SimulatedDevice_Helpers.TestMeasurement()
            {
                Reflections = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultReflection,
                ReflectionsSCE = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultReflectionSCE,
                LabD6510 = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultLab6510
            };
        private readonly SPM_SimulatedDevice_Helpers.TestMeasurement _errorDefaultD8Measurement =
        new SPM_SimulatedDevice_Helpers.TestMeasurement()
        {
            Reflections = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.ErrorDefaultReflection,
            ReflectionsSCE = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.ErrorDefaultReflectionSCE,
            LabD6510 = SPM_SimulatedDevice_Helpers.DefaultReflectionsSimulatedDevices.DefaultLab6510
        };
        public SimulatedD8Device()
        {
            NumberOfSimulatedReflectionsReturned = NumberOfReflectances;
            FileNameCsv = FileName;
            // Both presets are stored by reference in the inherited members, so the base works
            // with these same objects.
            DefaultMeasurement = _defaultMeasurementSimulatedD8Device;
            ErrorDefaultMeasurement = _errorDefaultD8Measurement;
            
            LowCountNumber = LowNumberOfReflectanceColumns;
      
            HighCountNumber = HighNumberOfReflectanceColumns;
        }
    }
}
