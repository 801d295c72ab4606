/*
 * Contract for application lifecycle actions: quitting, logging out, shutting down, handling
 * license expiry, and checking or requesting process elevation.
 */
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    public interface IApplicationService
    {
        void Quit();
        Task LogoutAsync();
        void Shutdown();
        Task OnLicenseExpiredAsync();
        bool IsElevatedProcess();
        void Elevate();
    }
}
