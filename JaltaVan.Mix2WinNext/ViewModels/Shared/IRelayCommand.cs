/*
 * Adds a way to raise CanExecuteChanged on demand to the WPF ICommand contract.
 */
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    public interface IRelayCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }
}
