/*
 * Turns training mode on and off; Activate reports success as a bool.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface ITrainingMode
    {
        bool Active { get; }
        bool Activate();
        void Deactivate();
    }
}
