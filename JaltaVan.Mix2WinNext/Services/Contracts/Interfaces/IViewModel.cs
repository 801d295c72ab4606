/*
 * A view model captures its state with GetState and later reapplies that state through Restore.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface IViewModel
    {
        IViewState GetState();
        void Restore(IViewState state);
    }
}
