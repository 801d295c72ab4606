/*
 * Exposes a key and modifier combination that a view can bind as a shortcut.
 */
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    public interface IHasShortcut
    {
        Key Key { get; }
        ModifierKeys Modifiers { get; }
    }
}
