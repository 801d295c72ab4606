/*
 * Abstract base over SPM_Physical_Driver whose MeasureStartDirect throws NotSupportedException, so
 * Measure(MeasureStage.Direct) throws instead of returning a MeasureResult.
 */
using System;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros
{
    public abstract class SPM_Minolta_Driver : SPM_Physical_Driver
    {
        public SPM_Minolta_Driver()
        {
        }
        protected override MeasureResult MeasureStartDirect()
        {
            throw new NotSupportedException("MeasureStartDirect is not supported by the Minolta driver set");
        }
    }
}
