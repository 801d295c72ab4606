using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Processing;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing
{
    /// <summary>
    /// Loads spectrophotometer drivers from their parameters. Every overload returns null on
    /// failure, so callers must check the result. Only the three-argument overload documents
    /// specParams as possibly null, and only that overload offers force to load a new driver
    /// instance.
    /// </summary>
    public interface ISpectroProvider
    {
        /// <summary>Load a spectrophotometer driver interface.</summary>
        /// <param name="specParams">Parameters of the spectrophotometer driver.</param>
        /// <param name="testDataPath">Path to read/write calibration data from.</param>
        /// <returns>Assigned interface or null if failed.</returns>
        ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams, string testDataPath);

        /// <summary>Load a spectrophotometer driver interface.</summary>
        /// <param name="specParams">Parameters of the spectrophotometer driver.</param>
        /// <returns>Assigned interface or null if failed.</returns>
        ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams);

        /// <summary>Load a spectrophotometer driver interface.</summary>
        /// <param name="specParams">Parameters of the spectrophotometer driver or null.</param>
        /// <param name="testDataPath">Path to read/write calibration data from.</param>
        /// <param name="force">Forces a new instance of the driver to be loaded if true.</param>
        /// <returns>Assigned interface or null if failed.</returns>
        ISpectroDriver LoadSpectroDriver(ISpectroParameters specParams, string testDataPath, bool force);
    }
}
