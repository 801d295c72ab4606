/*
 * Pause returns a success flag, while Continue reports nothing back.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IPausableService
    {
        void Continue();
        bool Pause();
    }
}
