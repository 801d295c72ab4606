/*
 * Watches a host element for user input and, after an idle delay, covers it with a black overlay
 * that shows the screen-saver content. Any key, click, wheel or large enough mouse move removes
 * the overlay and puts the content back into a separate presenter. RegisterScreenSaverHost hooks
 * the host's preview input events, and RegisterShowOverlayDelay creates the timer whose tick runs
 * ShowOverlay. Each bit of activity restarts that timer. The content is read from the ScreenSaver
 * values on the host and moves between the overlay's border and the presenter, cleared from one
 * before it is set in the other, because a WPF element can have only one logical parent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using JaltaVan.Mix2WinNext.UI.Shared.Helpers;

namespace JaltaVan.Mix2WinNext.UI.Shared.AttachedProperties
{
    internal class ScreenSaverScope
    {
        #region fields

        private bool _useOverlay = true;
        private OverlayAdorner<FrameworkElement> _overlay;
        /// <summary>
        /// Last pointer position relative to the host, compared against the system drag distances
        /// to tell real movement from jitter.
        /// </summary>
        private Point _mousePosition;

        private DispatcherTimer _showOverlayDelay;
        #endregion

        #region properties

        public FrameworkElement ScreenSaverHost { get; private set; }

        public FrameworkElement ContentPresenter { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Skipped while the overlay is up, because the content is then the child of the overlay's
        /// border.
        /// </summary>
        public void TryShowContentInPresenter()
        {
            if (_overlay == null)
            {
                ShowContentInPresenter();
            }
        }

        public void TryRemoveContentFromPresenter()
        {
            RemoveContentFromPresenter();
            // Dropping the reference stops later activity from filling this presenter again.
            ContentPresenter = null;
        }

        public void ShowContentInPresenter()
        {
            if (ContentPresenter == null)
            {
                return;
            }

            var content = ScreenSaver.GetContent(ScreenSaverHost);
            if (content == null)
            {
                return;
            }

            // Only ContentPresenter and ContentControl take content; other element types are left
            // as they are.
            if (ContentPresenter is ContentPresenter contentPresenter)
            {
                contentPresenter.Content = content;
            }
            else if (ContentPresenter is ContentControl contentControl)
            {
                contentControl.Content = content;
            }
        }

        public void RemoveContentFromPresenter()
        {
            if (ContentPresenter is ContentPresenter contentPresenter)
            {
                contentPresenter.Content = null;
            }
            else if (ContentPresenter is ContentControl contentControl)
            {
                contentControl.Content = null;
            }
        }

        public void RegisterScreenSaverHost(FrameworkElement host, bool useOverlay)
        {
            if (host == null)
            {
                // A null host means the scope is being detached, so the existing registration is
                // removed.
                UnregisterScreenSaverHost();
                return;
            }

            _useOverlay = useOverlay;
            ScreenSaverHost = host;
            ScreenSaverHost.PreviewKeyDown += OnHostKeyDown;
            ScreenSaverHost.PreviewMouseDown += OnHostMouseDown;
            ScreenSaverHost.PreviewMouseWheel += OnHostMouseWheel;
            ScreenSaverHost.PreviewMouseMove += OnHostMouseMove;
        }

        public void UnregisterScreenSaverHost()
        {
            // The timer is stopped first so no tick can reach ShowOverlay after the host is gone.
            UnregisterShowOverlayDelay();

            ScreenSaverHost.PreviewKeyDown -= OnHostKeyDown;
            ScreenSaverHost.PreviewMouseDown -= OnHostMouseDown;
            ScreenSaverHost.PreviewMouseWheel -= OnHostMouseWheel;
            ScreenSaverHost.PreviewMouseMove -= OnHostMouseMove;
            ScreenSaverHost = null;
        }

        public void SetUseOverlay(bool useOverlay)
        {
            // Switching on starts the countdown with the host's initial delay, switching off
            // removes any overlay and the timer, and an unchanged value is only stored.
            if (!_useOverlay
                && useOverlay)
            {
                var delay = ScreenSaver.GetInitialOverlayDelay(ScreenSaverHost);
                RegisterShowOverlayDelay(delay);
            }
            else if (_useOverlay && !useOverlay)
            {
                RemoveOverlay();
                UnregisterShowOverlayDelay();
            }

            _useOverlay = useOverlay;
        }

        public void RegisterShowOverlayDelay(TimeSpan delay)
        {
            // Any running countdown is stopped; with a zero or negative delay it stays stopped, so
            // no overlay appears.
            _showOverlayDelay?.Stop();
            if (delay > TimeSpan.Zero)
            {
                if (_showOverlayDelay == null)
                {
                    // Created disabled and started explicitly below; it ticks on the dispatcher of
                    // the calling thread.
                    _showOverlayDelay = new DispatcherTimer(delay, DispatcherPriority.Normal, ShowOverlay, Dispatcher.CurrentDispatcher)
                    {
                        IsEnabled = false
                    };
                }
                else
                {
                    _showOverlayDelay.Interval = delay;
                }

                _showOverlayDelay.Start();
            }
        }

        #endregion

        #region private methods

        private void UnregisterShowOverlayDelay()
        {
            if (_showOverlayDelay == null)
            {
                return;
            }

            _showOverlayDelay.Stop();
            // The Tick handler is detached so the discarded timer no longer references this scope.
            _showOverlayDelay.Tick -= ShowOverlay;
            _showOverlayDelay = null;
        }

        #endregion

        #region event handlers

        private void OnHostKeyDown(object sender, KeyEventArgs e)
        {
            OnActivity();
        }

        private void OnHostMouseDown(object sender, MouseButtonEventArgs e)
        {
            OnActivity();
        }

        private void OnHostMouseWheel(object sender, MouseWheelEventArgs e)
        {
            OnActivity();
        }

        private void OnHostMouseMove(object sender, MouseEventArgs e)
        {
            if (ScreenSaverHost == null)
            {
                return;
            }

            var position = e.GetPosition(ScreenSaverHost);
            // With a drag distance of 4, a move from (10,10) to (12,13) is ignored, but a move to
            // (14,10) counts as activity.
            if (ExceedsMinimumMoveDistance(position))
            {
                OnActivity();
            }

            // While the overlay is shown the stored point is frozen, so small drifts add up until
            // they pass the threshold and dismiss it.
            if (_overlay == null)
            {
                _mousePosition = position;
            }
        }

        private bool ExceedsMinimumMoveDistance(Point point)
        {
            return (Math.Abs(_mousePosition.X - point.X) >= SystemParameters.MinimumHorizontalDragDistance
               || (Math.Abs(_mousePosition.Y - point.Y) >= SystemParameters.MinimumVerticalDragDistance));
        }

        private void OnActivity()
        {
            // Stop followed by Start restarts the full interval; without a timer nothing is
            // restarted.
            _showOverlayDelay?.Stop();
            _showOverlayDelay?.Start();

            RemoveOverlay();
            ShowContentInPresenter();
        }

        private void ShowOverlay(object sender, EventArgs e)
        {
            // Stopping here makes the overlay appear once per idle period until OnActivity
            // restarts the countdown.
            _showOverlayDelay.Stop();

            if (ScreenSaverHost == null)
            {
                return;
            }

            if (!_useOverlay)
            {
                return;
            }

            var content = ScreenSaver.GetContent(ScreenSaverHost);
            if (content == null)
            {
                return;
            }

            RemoveContentFromPresenter();

            var adornerDecorator = ScreenSaverHost.FindFirstChild<AdornerDecorator>();
            // The overlay covers the first element under the first AdornerDecorator, or the host
            // itself when there is none.
            var presenter = adornerDecorator?.FindFirstChild<FrameworkElement>() ?? ScreenSaverHost;

            var border = new Border
            {
                Background = new SolidColorBrush(Colors.Black),
                Child = content
            };
            _overlay = OverlayAdorner<FrameworkElement>.Overlay(presenter, border);
        }

        private void RemoveOverlay()
        {
            if (_overlay != null)
            {
                if (_overlay.Child is Border border)
                {
                    // The content is detached from the border before disposal so that
                    // ShowContentInPresenter can parent it again.
                    border.Child = null;
                }

                _overlay.Dispose();
                _overlay = null;
            }
        }

        #endregion
    }
}
