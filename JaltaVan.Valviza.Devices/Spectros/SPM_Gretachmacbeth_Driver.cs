/*
 * Abstract driver base over SPM_Physical_Driver whose only change is that MeasureStartDirect
 * throws NotSupportedException, so Measure with MeasureStage.Direct throws unless a derived class
 * overrides it.
 */
using System;
using JaltaVan.Valviza.Devices.Common;
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros
{
    public abstract class SPM_Gretachmacbeth_Driver : SPM_Physical_Driver
    {
        public SPM_Gretachmacbeth_Driver()
        {
        }
        protected override MeasureResult MeasureStartDirect()
        {
            throw new NotSupportedException("MeasureStartDirect is not supported by the Gretach Macbeth driver set");
        }
    }
}
