/*
 * Wraps a low-level scale implementation chosen by scale type, building and initializing it in the
 * constructor. Each call is forwarded only when the wrapped device exists and reports itself
 * operational. Exceptions from the wrapped device are rethrown as ScalesException with the
 * original kept as the inner exception.
 */
namespace JaltaVan.Valviza.Devices
{
    using System;
    using JaltaVan.Valviza.Devices.Exceptions;
    using JaltaVan.Valviza.Devices.Interop;
    using JaltaVan.Valviza.Devices.Interop.Logging;
    using JaltaVan.Valviza.Devices.Interop.Scales;
    using JaltaVan.Valviza.Devices.Scales;

    public class ScaleDevice : IScaleDevice
    {
        /// <summary>
        ///     ScaleType Device low-level interface
        /// </summary>
        private IScaleDevice _scaleDevice;

        public ScaleDevice(ScaleTypes scaleType, int logLevel, string portName, IDeviceLogger logger)
        {
            // Only MettlerToledo is handled and any other value throws, so a constructed instance
            // always holds a wrapped device.
            switch (scaleType)
            {
                case ScaleTypes.MettlerToledo:
                    try
                    {
                        this._scaleDevice = new MettlerToledoSICS(logLevel, portName);
                        // A false result from InitScale does not stop construction;
                        // ScaleOperational then reports the device state.
                        this._scaleDevice.InitScale(logger);
                    }
                    catch (Exception e)
                    {
                        throw new ScalesException("Unable to initialize Scale Device", e);
                    }

                    break;
                default:
                    throw new ScalesException("Unknown scaletype");
            }
        }

        public bool ScaleOperational
        {
            get
            {
                return this._scaleDevice != null && this._scaleDevice.ScaleOperational;
            }
        }

        public bool InitScale(IDeviceLogger logger)
        {
            return this._scaleDevice != null && this._scaleDevice.InitScale(logger);
        }
     
        public bool TarScale()
        {
            bool returnValue = false;

            if (this._scaleDevice != null)
            {
                try
                {
                    // A non-operational scale makes this return false without calling the device
                    // and without throwing.
                    if (this._scaleDevice.ScaleOperational)
                    {
                        returnValue = this._scaleDevice.TarScale();
                    }
                }
                catch (Exception e)
                {
                    throw new ScalesException("Unable to tar the Scale Device", e);
                }
            }
            else
            {
                // This throw sits outside the try, so callers get it unwrapped, unlike the same
                // case in GetScaleReading.
                throw new ScalesException("Scale not initialized");
            }

            return returnValue;
        }

        public IScaleReading GetScaleReading()
        {
            IScaleReading scaleReading = null;

            try
            {
                if (this._scaleDevice != null)
                {
                    if (this._scaleDevice.ScaleOperational)
                    {
                        scaleReading = this._scaleDevice.GetScaleReading();

                        // A reading that reports no value becomes null, so callers see null both
                        // for a non-operational scale and for an unavailable reading.
                        if (scaleReading != null && !scaleReading.ScaleReadingAvailable)
                        {
                            scaleReading = null;
                        }
                    }
                }
                else
                {
                    // This throw is inside the try, so callers receive "Unable to read the Scale
                    // Device" with this exception as its inner exception.
                    throw new ScalesException("Scale not initialized");
                }
            }
            catch (Exception e)
            {
                throw new ScalesException("Unable to read the Scale Device", e);
            }

            return scaleReading;
        }
    }
}
