/*
 * Abstract base over SPM_Physical_Driver that rejects direct measurement: MeasureStartDirect
 * throws NotSupportedException, which Measure passes to the caller for MeasureStage.Direct once
 * the connection check succeeds.
 */
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros
{
    /// <summary>
    /// XRite driver
    /// </summary>
    public abstract class SPM_XRite_Driver : SPM_Physical_Driver
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SPM_XRite_Driver()
        {
        }

        protected override MeasureResult MeasureStartDirect()
        {
            throw new System.NotSupportedException("MeasureStartDirect is not supported by the XRite driver set");
        }
    }
}
