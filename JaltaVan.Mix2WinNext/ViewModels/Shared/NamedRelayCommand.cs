using System;
using System.Windows.Input;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    /// <summary>
    /// Provides a named relay command without a parameter.
    /// </summary>
    public class NamedRelayCommand : NamedRelayCommand<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NamedRelayCommand" /> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <param name="key">The key.</param>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="skinIdentifier">The skinIdentifier.</param>
        public NamedRelayCommand(
            string label,
            Action execute,
            Func<bool> canExecute = null,
            Key key = Key.None,
            ModifierKeys modifiers = ModifierKeys.None,
            string skinIdentifier = null)
            : base(label, parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute(), key, modifiers, skinIdentifier)
        {
        }
    }
}
