/*
 * Internal contract for a device that yields its remote measurements as a sequence.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using System.Collections.Generic;

    internal interface IRemoteMeasurementSpectroDevice
    {
        IEnumerable<Contracts.Spectro.IRemoteMeasurement> GetRemoteMeasurements();
    }
}
