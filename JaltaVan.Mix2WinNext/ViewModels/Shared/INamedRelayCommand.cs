/*
 * Describes a relay command with a display label, shortcut key and modifiers, skin identifier and
 * width. It also has a property-change event for those settable members.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    public interface INamedRelayCommand : IRelayCommand, ICommand
    {
        event PropertyChangedEventHandler PropertyChanged;
        Key Key { get; set; }
        string Label { get; set; }
        ModifierKeys Modifiers { get; set; }
        string SkinIdentifier { get; set; }
        double Width { get; set; }
    }
}
