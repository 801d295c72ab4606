namespace JaltaVan.Mix2WinNext.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using CommonServiceLocator;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// Provides a named relay command
    /// </summary>
    /// <typeparam name="T">T parameter</typeparam>
    public class NamedRelayCommand<T> : RelayCommand<T>, INotifyPropertyChanged, IHasShortcut, INamedRelayCommand<T>, INamedRelayCommand, IRelayCommand, ICommand
    {
        /// <summary>
        /// The name
        /// </summary>
        private string name;

        /// <summary>
        /// The label
        /// </summary>
        private string label;

        /// <summary>
        /// The skin identifier
        /// </summary>
        private string skinIdentifier;

        /// <summary>
        /// The key
        /// </summary>
        private Key key;

        /// <summary>
        /// The modifiers
        /// </summary>
        private ModifierKeys modifiers;

        /// <summary>
        /// The width
        /// </summary>
        private double width;

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedRelayCommand{T}" /> class.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        /// <param name="key">The key.</param>
        /// <param name="modifiers">The modifiers.</param>
        /// <param name="skinIdentifier">The skinIdentifier.</param>
        public NamedRelayCommand(
            string label,
            Action<T> execute,
            Func<T, bool> canExecute = null,
            Key key = Key.None,
            ModifierKeys modifiers = ModifierKeys.None,
            string skinIdentifier = null)
            : base(execute, canExecute)
        {
            // No handler can be attached yet, so these setters raise no PropertyChanged here.
            // Width always starts at 15.123 whatever the arguments are. Name is not set and stays
            // null until assigned.
            this.Label = label;
            this.Width = 15.123;
            this.Key = key;
            this.Modifiers = modifiers;
            this.SkinIdentifier = skinIdentifier;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the cancel method.
        /// </summary>
        public Action Cancel { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                if (this.PropertyChanged != null)
                {
                    // The literal must match the property name. Bindings listening for "Name" stop
                    // updating if the property is renamed without it.
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                this.label = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Label"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the skinIdentifier.
        /// </summary>
        /// <value>
        /// The skinIdentifier.
        /// </value>
        public string SkinIdentifier
        {
            get
            {
                return this.skinIdentifier;
            }

            set
            {
                this.skinIdentifier = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("SkinIdentifier"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public Key Key
        {
            get
            {
                return this.key;
            }

            set
            {
                this.key = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Key"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the modifiers.
        /// </summary>
        /// <value>
        /// The modifiers.
        /// </value>
        public ModifierKeys Modifiers
        {
            get
            {
                return this.modifiers;
            }

            set
            {
                this.modifiers = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Modifiers"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Width"));
                }
            }
        }

        /// <summary>
        /// Raises the can execute changed.
        /// </summary>
        void IRelayCommand.RaiseCanExecuteChanged()
        {
            // This explicit implementation forwards to the base RelayCommand. Callers holding only
            // an IRelayCommand can then make bindings requery canExecute.
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Determines the method to call when the command is invoked.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // Logging must never stop the command. A missing ILogger registration is swallowed.
            // Any other logging exception still lets the finally block run the command before the
            // exception propagates.
            try
            {
                // The log entry carries the Label and Key, not the Name.
                IoC.Get<ILogger>().Info(string.Format("cmd:Execute  {0} key:{1}", this.Label, this.Key));
            }
            catch (ActivationException)
            {
                // No implementation for logger is record
            }
            finally
            {
                base.Execute(parameter);
            }
        }
    }
}
