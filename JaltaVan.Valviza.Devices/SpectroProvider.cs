/*
 * Maps a spectro model name to a new driver instance. The two shorter LoadSpectroDriver overloads
 * call the three-argument one, which rejects null parameters and can swap in a test data path for
 * plate calibration. It then asks CreateDriver for the instance and gives that driver its name and
 * parameters. Each call builds a fresh driver, and nothing is cached between calls.
 */
namespace JaltaVan.Valviza.Devices
{
    using Interop.Interfacing;
    using Interop.Spectros.Interfacing;
    using Spectros.SPM_GMCEXTH_Driver;
    using Spectros.SPM_GMCEXTS_Driver;
    using Spectros.SPM_GMSpectrolino_Driver;
    using Spectros.SPM_MIN_CM2300D_Driver;
    using Spectros.SPM_Simulated450Device_Driver;
    using Spectros.SPM_SimulatedD8Device_Driver;
    using Spectros.SPM_XRite1PRO_Driver;
    using Spectros.SPM_XRite961_Driver;
    using Spectros.SPM_XRITE_CI7_Driver;
    using Spectros.SPM_XriteICI64UVDriver;
    using Spectros.SPM_XRiteRM61_Driver;
    using Spectros.SPM_XRITE_VS_USB_Driver;

    /// <summary>
    /// Loads the spectro driver that belongs to <see cref="ISpectroParameters.SpectroType"/> (the spectro model names
    /// of the DriverLinks configuration).
    /// </summary>
    public class SpectroProvider : ISpectroProvider
    {
        public ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams)
        {
            // Passing no test data path leaves PlateCalRefPath as the caller set it.
            return this.LoadSpectroDriver(specParams, null, false);
        }

        public ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams, string testDataPath)
        {
            return this.LoadSpectroDriver(specParams, testDataPath, false);
        }

        /// <summary>Load a new instance of the spectrophotometer driver.</summary>
        /// <returns>The driver, or null when the spectro type has no driver.</returns>
        public ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams, string testDataPath, bool force)
        {
            if (specParams == null)
            {
                return null;
            }

            // A null, empty or whitespace path is ignored. Any other value is written into
            // PlateCalRefPath before the driver receives the parameters.
            if (!string.IsNullOrWhiteSpace(testDataPath))
            {
                specParams.PlateCalRefPath = testDataPath;
            }

            ISpectroDriver driver = CreateDriver(specParams.SpectroType);
            if (driver != null)
            {
                // The name is the requested type string, not one per driver class, so
                // "Spectrolino" and "Spectrolino 8mm" get the same class under different names.
                driver.Name = specParams.SpectroType;
                driver.Parameters = specParams;
            }

            return driver;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. A null or unknown type falls to default and
        /// returns null, which LoadSpectroDriver passes on without setting name or parameters.
        /// </summary>
        private static ISpectroDriver CreateDriver(string spectroType)
        {
            switch (spectroType)
            {
                case "Simulated450Device":
                    return new Simulated450Device();
                case "SimulatedD8Device":
                    return new SimulatedD8Device();
                case "Spectrolino":
                case "Spectrolino 8mm":
                    return new GmSpectrolinoDriver();
                case "Color-Eye XTH":
                    return new GmCeXthDriver();
                case "Color-Eye XTS":
                    return new GmCeXtsDriver();
                case "X-Rite RM61":
                    return new XriteRm61Driver();
                // These four X-Rite models share one driver class.
                case "X-Rite 552":
                case "X-Rite SP52":
                case "X-Rite SP64":
                case "X-Rite 961":
                    return new Xrite961Driver();
                case "X-Rite ColorI7":
                    return new XriteCi7Driver();
                case "X-Rite IVue":
                case "X-Rite VS205":
                    return new XriteVsUsbDriver();
                case "X-Rite I1Pro":
                    return new XriteI1ProDriver();
                case "X-Rite CI64UV":
                    return new XriteICI64UVDriver();
                case "Minolta CM2300d":
                    return new MinCm2300DDriver();
                default:
                    return null;
            }
        }
    }
}
