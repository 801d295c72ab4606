// Stand-in for MVVM Light Toolkit (GalaSoft.MvvmLight.Command: RelayCommand, RelayCommand<T>), which NuGet does not
// serve here. As in the WPF build of the toolkit, WPF re-queries CanExecute on input (CommandManager); a call of
// RaiseCanExecuteChanged notifies the subscribers at once. Only the members the program calls.
namespace GalaSoft.MvvmLight.Command
{
    using System;
    using System.Windows.Input;

    /// <summary>A command that relays its work to delegates.</summary>
    public class RelayCommand : RelayCommand<object>
    {
        /// <summary>Initializes a new instance of the <see cref="RelayCommand"/> class.</summary>
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : base(execute == null ? throw new ArgumentNullException(nameof(execute)) : new Action<object>(parameter => execute()), canExecute == null ? null : new Func<object, bool>(parameter => canExecute()))
        {
        }
    }

    /// <summary>A command with a parameter of type <typeparamref name="T"/> that relays its work to delegates.</summary>
    public class RelayCommand<T> : ICommand
    {
        /// <summary>
        /// Holds both delegates strongly for the command's lifetime, unlike MVVM Light, which by
        /// default keeps them through weak references unless told to keep the target alive.
        /// </summary>
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;
        private EventHandler canExecuteChanged;

        /// <summary>Initializes a new instance of the <see cref="RelayCommand{T}"/> class.</summary>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged
        {
            add
            {
                this.canExecuteChanged += value;
                if (this.canExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }

            remove
            {
                this.canExecuteChanged -= value;
                if (this.canExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        /// <summary>Tells the subscribers that <see cref="CanExecute"/> may have changed.</summary>
        public void RaiseCanExecuteChanged()
        {
            this.canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(Cast(parameter));
        }

        /// <inheritdoc />
        public virtual void Execute(object parameter)
        {
            if (this.CanExecute(parameter))
            {
                this.execute(Cast(parameter));
            }
        }

        private static T Cast(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }

            return parameter is T value ? value : (T)Convert.ChangeType(parameter, typeof(T));
        }
    }
}
