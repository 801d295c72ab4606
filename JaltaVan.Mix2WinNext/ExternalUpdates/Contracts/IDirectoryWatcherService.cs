/*
 * Contract with an Initialize call, optionally with delayed start, and an explicit Dispose.
 */
namespace JaltaVan.Mix2WinNext.ExternalUpdates.Contracts
{
    public interface IDirectoryWatcherService
    {
        void Initialize(bool delayedStart = false);
        void Dispose();
    }
}
