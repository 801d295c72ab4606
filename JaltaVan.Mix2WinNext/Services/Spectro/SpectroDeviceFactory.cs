namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk;
    using JaltaVan.Valviza.Devices;
    using JaltaVan.Valviza.Devices.Interfacing;
    using JaltaVan.Valviza.Devices.Interop;

    /// <summary>
    /// Creates the spectro device: the BYK device, or the Valviza spectro device that loads the driver of the configured model.
    /// </summary>
    public class SpectroDeviceFactory : ISpectroDeviceFactory
    {
        /// <summary>
        /// SpectroService uses this overload for the BYK model; the driver logs its commands
        /// through the logger.
        /// </summary>
        public ISpectroDevice Create(ILogger logger)
        {
            return new BykSpectroDevice(logger);
        }

        /// <summary>
        /// Used for every other model; the calculator is handed to the Valviza device.
        /// </summary>
        public ISpectroDevice Create(SpectroParameters parameters, ISimpleCalculator calculator)
        {
            return new SpectroDevice(parameters, calculator);
        }
    }
}
