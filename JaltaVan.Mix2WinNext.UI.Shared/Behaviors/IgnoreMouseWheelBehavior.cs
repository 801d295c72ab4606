/*
 * Takes over preview mouse wheel input on the attached element. For a ScrollViewer or
 * FlowDocumentScrollViewer, the wheel is re-raised as a bubbling MouseWheel on the element that
 * UIHelper.GetParent returns, unless CheckCanScroll leaves it to a scrollable viewer. Any other
 * element gets the wheel re-raised on itself. Whenever the event is forwarded, the original is
 * marked handled first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.UI.Shared.Helpers;
using System.Windows.Interactivity;

namespace JaltaVan.Mix2WinNext.UI.Shared.Behaviors
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Only acts for a ScrollViewer: when true, the wheel goes to the parent only if the viewer
        /// has no vertical room to scroll. For a FlowDocumentScrollViewer the cast yields null, so
        /// the wheel is always passed on.
        /// </summary>
        public bool CheckCanScroll { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            // OnDetaching removes the handler with a new delegate for the same method on the same
            // instance, which compares equal and so matches this one.
            AssociatedObject.AddHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(AssociatedObjectPreviewMouseWheel));
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(AssociatedObjectPreviewMouseWheel));
            base.OnDetaching();
        }

        private void AssociatedObjectPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // When control is ScrollViewer or FlowDocumentScrollViewer sync the mousewheelevent with the parent
            if (AssociatedObject is ScrollViewer || AssociatedObject is FlowDocumentScrollViewer)
            {
                var canBubbleEvent = true;

                // Check if the scrollbar is about to scroll. If so then add an event for bubbling
                if (CheckCanScroll)
                {
                    var associatedControl = AssociatedObject as ScrollViewer;
                    if (associatedControl != null)
                    {
                        // ScrollableHeight is 0 when the content fits, so the parent gets the
                        // wheel. With an extent of 500 in a 300 viewport it is 200, nothing is
                        // forwarded, and the viewer scrolls normally.
                        canBubbleEvent = associatedControl.ScrollableHeight <= 0;
                    }
                }

                if (canBubbleEvent)
                {
                    var parent = UIHelper.GetParent(AssociatedObject) as UIElement;
                    if (parent != null)
                    {
                        RaiseMouseWheelEvent(parent, e);
                    }
                }
            }
            else
            {
                // Marking the preview handled keeps descendants from receiving the original wheel.
                // A fresh MouseWheel then starts bubbling from this element instead.
                RaiseMouseWheelEvent(AssociatedObject, e);
            }
        }

        private void RaiseMouseWheelEvent(UIElement element, MouseWheelEventArgs e)
        {
            e.Handled = true;
            // New args are needed because the original ones are already handled. Device, timestamp
            // and delta are copied so receivers scroll by the same amount.
            element.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent });
        }
    }
}
