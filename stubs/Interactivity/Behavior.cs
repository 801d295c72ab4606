// Stand-in for the Blend SDK's System.Windows.Interactivity (Behavior<T>), which NuGet does not serve here.
// Only the members the behaviours use: the element and the attach and detach hooks they override (nothing in this
// build attaches them: the XAML that does is not compiled).
namespace System.Windows.Interactivity
{
    /// <summary>A behaviour attached to an element of type <typeparamref name="T"/>.</summary>
    /// <typeparam name="T">The type of element the behaviour attaches to.</typeparam>
    public abstract class Behavior<T> : DependencyObject
        where T : DependencyObject
    {
        /// <summary>Gets the element the behaviour is attached to.</summary>
        protected T AssociatedObject { get; }

        /// <summary>Called once the behaviour is attached.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called when the behaviour is being detached.</summary>
        protected virtual void OnDetaching()
        {
        }
    }
}
