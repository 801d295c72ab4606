namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using JaltaVan.Valviza.Devices.Interfacing;
    using JaltaVan.Valviza.Devices.Interop;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;

    /// <summary>
    /// Defines a spectro device factory.
    /// </summary>
    public interface ISpectroDeviceFactory
    {
        /// <summary>
        /// Produce spectro device of the requested type.
        /// </summary>
        /// <returns>Requested spectro device instance. Null in case of failure.</returns>
        ISpectroDevice Create(ILogger logger);

        /// <summary>
        /// Produce spectro device with the based on the specified parameters of the requested type.
        /// </summary>
        /// <returns>Requested spectro device instance. Null in case of failure.</returns>
        ISpectroDevice Create(SpectroParameters parameters, ISimpleCalculator calculator);
    }
}
