/*
 * Runs the dispenser morning clean. It starts the automatic clean, reconfigures it, checks whether
 * a clean is needed, and cleans, which can optionally be marked as user activated.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.MorningClean
{
    using System.Threading.Tasks;

    public interface IMorningCleanService
    {
        void StartAutomaticMorningClean();
        void Reconfigure();
        Task<bool> MorningCleanNeededAsync();
        Task<bool> MorningCleanAsync(bool userActivated = false);
        Task CheckForMorningCleanAsync();
    }
}
