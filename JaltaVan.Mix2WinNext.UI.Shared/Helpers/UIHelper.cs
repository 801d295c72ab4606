namespace JaltaVan.Mix2WinNext.UI.Shared.Helpers
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Walks the visual tree.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Gets the visual (or else logical) parent of the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The parent, or null.</returns>
        public static DependencyObject GetParent(DependencyObject element)
        {
            // Only a Visual has a visual parent. Content elements, and visuals whose visual parent
            // is null, fall back to the logical tree.
            return (element is Visual ? VisualTreeHelper.GetParent(element) : null) ?? LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// Finds the nearest ancestor of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of the ancestor.</typeparam>
        /// <param name="element">The element.</param>
        /// <returns>The ancestor, or null.</returns>
        public static T FindParent<T>(DependencyObject element)
            where T : DependencyObject
        {
            // The start element itself is never tested; the search begins at its parent and
            // returns null once the root is passed without a match.
            var parent = GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }

            return (T)parent;
        }

        /// <summary>
        /// Finds the first descendant of type <typeparamref name="T"/> (breadth first).
        /// </summary>
        /// <typeparam name="T">The type of the descendant.</typeparam>
        /// <param name="element">The element.</param>
        /// <returns>The descendant, or null.</returns>
        public static T FindFirstChild<T>(this DependencyObject element)
            where T : DependencyObject
        {
            // All direct children are checked before any subtree, so a direct child of the type
            // wins over a deeper match. Below that level, each child's subtree is searched in
            // order.
            var count = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < count; i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is T child)
                {
                    return child;
                }
            }

            for (var i = 0; i < count; i++)
            {
                var descendant = VisualTreeHelper.GetChild(element, i).FindFirstChild<T>();
                if (descendant != null)
                {
                    return descendant;
                }
            }

            return null;
        }
    }
}
