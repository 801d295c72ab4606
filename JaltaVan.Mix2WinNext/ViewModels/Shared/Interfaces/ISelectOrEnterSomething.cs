/*
 * A dialog contract that yields a selected or entered item of type T, with a flag to skip that
 * step.
 */
using GalaSoft.MvvmLight;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Interfaces
{
    public interface ISelectOrEnterSomething<T> : IDialog
    {
        bool SkipSelectingOrEntering { get; set; }
        T SelectedOrEnteredItem { get; set; }
    }
}
