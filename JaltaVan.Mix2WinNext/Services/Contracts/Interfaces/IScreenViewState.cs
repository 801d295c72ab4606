/*
 * A saved view state that also records which screen it belongs to.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using Models;

    public interface IScreenViewState : IViewState
    {
        ScreenType Screen { get; set; }
    }
}
