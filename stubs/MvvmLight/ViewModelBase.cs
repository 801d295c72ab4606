// Stand-in for MVVM Light Toolkit (GalaSoft.MvvmLight: ObservableObject, ViewModelBase, ICleanup), which NuGet does
// not serve here. Only the members the program calls: property-change notification and clean-up.
namespace GalaSoft.MvvmLight
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    /// <summary>A class whose instances can be cleaned up.</summary>
    public interface ICleanup
    {
        /// <summary>Cleans up the instance.</summary>
        void Cleanup();
    }

    /// <summary>An object that notifies its property changes.</summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises <see cref="PropertyChanged"/> for the property named (the caller by default).</summary>
        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises <see cref="PropertyChanged"/> for the property the expression reads.</summary>
        public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }
    }

    /// <summary>Base class of the view models.</summary>
    public abstract class ViewModelBase : ObservableObject, ICleanup
    {
        /// <inheritdoc />
        public virtual void Cleanup()
        {
        }
    }
}
