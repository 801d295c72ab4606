/*
 * Shows a dialog and asynchronously returns a remote spectro measurement.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using Spectro;

    public interface IRemoteMeasurementDialogService
    {
        Task<IRemoteMeasurement> ShowAsync();
    }
}
