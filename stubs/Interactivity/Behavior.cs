// Stand-in for the Blend SDK's System.Windows.Interactivity (Behavior<T>), which NuGet does not serve here.
// Only the members the behaviours use: attaching to and detaching from the element.
namespace System.Windows.Interactivity
{
    /// <summary>A behaviour attached to an element of type <typeparamref name="T"/>.</summary>
    /// <typeparam name="T">The type of element the behaviour attaches to.</typeparam>
    public abstract class Behavior<T> : DependencyObject
        where T : DependencyObject
    {
        /// <summary>Gets the element the behaviour is attached to.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>Attaches the behaviour to the element.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            this.AssociatedObject = (T)dependencyObject;
            this.OnAttached();
        }

        /// <summary>Detaches the behaviour from its element.</summary>
        public void Detach()
        {
            this.OnDetaching();
            this.AssociatedObject = null;
        }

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
