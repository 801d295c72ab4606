/*
 * Holds the top menu's commands in a list created together with the instance.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.Services.Contracts.TopMenu
{
    public class TopMenu
    {
        public List<ICommand> MenuItems { get; } = new List<ICommand>();
    }
}
