/*
 * Turns vertical wheel input into horizontal scrolling. The target is the attached element when it
 * is a ScrollViewer, or else the nearest ScrollViewer that UIHelper.FindParent finds above it.
 * Nothing happens while mouse capture is inside that viewer, while no horizontal room exists, or,
 * with CheckCanScrollVertically, while vertical scrolling is possible. Otherwise the event is
 * marked handled and the viewer steps left or right line by line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.UI.Shared.Helpers;
using System.Windows.Interactivity;

namespace JaltaVan.Mix2WinNext.UI.Shared.Behaviors
{
    public class ScrollHorizontalMouseWheelBehavior : Behavior<UIElement>
    {
        public bool CheckCanScrollVertically { get; set; }

        protected override void OnAttached()
        {
            AssociatedObject.AddHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(AssociatedObjectPreviewMouseWheel));
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(AssociatedObjectPreviewMouseWheel));
            base.OnDetaching();
        }

        private void AssociatedObjectPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = AssociatedObject as ScrollViewer;
            if (scrollViewer == null)
            {
                scrollViewer = UIHelper.FindParent<ScrollViewer>(AssociatedObject);
            }
            if (scrollViewer == null)
            {
                return;
            }

            // IsMouseCaptureWithin is true while an element inside the viewer holds capture, for
            // example during a drag, and the wheel is then left alone.
            var canScrollHorizontally = !scrollViewer.IsMouseCaptureWithin;
            if (canScrollHorizontally && CheckCanScrollVertically)
            {
                canScrollHorizontally = scrollViewer.ScrollableHeight <= 0;
            }

            if (canScrollHorizontally && scrollViewer.ScrollableWidth > 0)
            {
                ScrollHorizontal(scrollViewer, e);
            }
        }

        private void ScrollHorizontal(ScrollViewer scrollViewer, MouseWheelEventArgs e)
        {
            // Handling the preview first keeps the viewer's own vertical wheel scrolling from also
            // running.
            e.Handled = true;

            // A negative delta scrolls right and a positive one scrolls left. A delta of 0 scrolls
            // nothing, although the event stays handled.
            if (e.Delta < 0)
            {
                // This is integer division. A standard notch of -120 gives 120/120*2 = 2 LineRight
                // calls, and a finer step of -40 gives 120/40*2 = 6.
                var lines = 120 / -e.Delta * 2;

                for (var i = 0; i < lines; i++)
                {
                    scrollViewer.LineRight();
                }
            }
            else if (e.Delta > 0)
            {
                var lines = 120 / e.Delta * 2;

                for (var i = 0; i < lines; i++)
                {
                    scrollViewer.LineLeft();
                }
            }
        }
    }
}
