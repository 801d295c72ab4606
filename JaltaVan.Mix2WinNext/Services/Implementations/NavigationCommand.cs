/*
 * Wraps one IViewModel given at construction; the ViewModel property can be replaced later.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class NavigationCommand
    {
        public NavigationCommand(IViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IViewModel ViewModel { get; set; }
    }
}
