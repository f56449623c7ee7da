/*
 * Shows a floating breaker-pole formatting bar over a canvas in the main window, positioned next
 * to a target element and shown or hidden with delays. The bar and a one-shot threading timer are
 * created lazily. Creating the bar hooks its mouse events and the main window's preview
 * mouse-down. Show and hide requests record the pending target and either act at once or arm the
 * timer. The timer callback runs off the UI thread and marshals back to the bar's dispatcher,
 * where it shows the bar for the recorded target or closes it if no target is recorded. Dispose
 * undoes only what was actually created.
 */
using DYMO.Rhino.Common.Controls;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.HelperClasses;

using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DYMO.Rhino.Common.HelperClasses
{
    public class BreakerPoleFormattingBarHelper : IDisposable
    {
        const int POPUP_DELAY_INITIAL = 500;
        /// <summary>
        /// This delay is zero, so a reshow always happens at once.
        /// </summary>
        const int POPUP_DELAY_RESHOW = 000;
        const int POPUP_DELAY_HIDE = 2000;

        Lazy<BreakerPoleFormattingBar> _poleFormattingBar;
        /// <summary>
        /// The timer is created stopped; Change arms it as a one-shot, and Change with Infinite,
        /// Infinite cancels any pending tick.
        /// </summary>
        Lazy<Timer> _popupTimer;

        /// <summary>
        /// The target for the next timer tick; null means the next tick closes the bar instead of
        /// showing it.
        /// </summary>
        FrameworkElement _popupTarget;

        /// <summary>
        /// Found and filled with the bar on the first ShowPopup, and stays null until then.
        /// </summary>
        Canvas _poleEditorCanvas;

        private BreakerPoleFormattingBar PoleFormattingBar { get { return _poleFormattingBar.Value; } }

        private Timer PopupTimer { get { return _popupTimer.Value; } }

        public BreakerPoleFormattingBarHelper()
        {
            _poleFormattingBar = new Lazy<BreakerPoleFormattingBar>(() =>
            {
                // Create BreakerPoleFormattingBar
                var bar = new BreakerPoleFormattingBar();
                // The bar starts hidden and is only added to the canvas on the first ShowPopup.
                bar.Visibility = Visibility.Hidden;

                // Register events
                bar.MouseEnter += PoleFormattingBar_MouseEnter;
                bar.MouseLeave += PoleFormattingBar_MouseLeave;
                // Any click anywhere in the main window is seen here first, so clicks outside the
                // bar close it.
                Application.Current.MainWindow.PreviewMouseDown += MainWindow_PreviewMouseDown;

                // Set ZIndex
                Panel.SetZIndex(bar, 100);

                // Return BreakerPoleFormattingBar
                return bar;
            });

            _popupTimer = new Lazy<Timer>(() =>
            {
                // Due time and period are both Infinite, so the callback never fires until
                // ShowFormattingBar, HideFormattingBar or MouseLeave arms it.
                return new Timer(new TimerCallback(OnPopupTimerCallback), null, Timeout.Infinite, Timeout.Infinite);
            });
        }


        public void Dispose()
        {
            // Checking IsValueCreated keeps Dispose from creating a timer or bar just to tear it
            // down.
            if (_popupTimer.IsValueCreated)
            {
                PopupTimer.Dispose();
            }

            if (_poleFormattingBar.IsValueCreated)
            {
                // Unregister events
                Application.Current.MainWindow.PreviewMouseDown -= MainWindow_PreviewMouseDown;
                CloseFormattingBar();
                PoleFormattingBar.MouseEnter -= PoleFormattingBar_MouseEnter;
                PoleFormattingBar.MouseLeave -= PoleFormattingBar_MouseLeave;

                // Remove BreakerPoleFormattingBar
                if (_poleEditorCanvas != null)
                {
                    // The bar is only on the canvas if ShowPopup ran, which is also when the
                    // canvas field was set.
                    _poleEditorCanvas.Children.Remove(PoleFormattingBar);
                }
            }

            GC.SuppressFinalize(this);
        }

        public void InitializeBreakerPoleBar(Orientation orientation)
        {
            PoleFormattingBar.Orientation = orientation;
        }

        void PoleFormattingBar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering the bar cancels any pending show or hide, so it stays open while under the
            // mouse.
            PopupTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        void PoleFormattingBar_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing the target means the tick armed here, 2000 ms later, closes the bar rather
            // than moving it.
            _popupTarget = null;
            PopupTimer.Change(POPUP_DELAY_HIDE, Timeout.Infinite);
        }

        void MainWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!PoleFormattingBar.IsMouseOver)
            {
                CloseFormattingBar();
            }
        }

        private void OnPopupTimerCallback(object state)
        {
            // Timer callbacks arrive on a thread-pool thread, so the work is posted to the bar's
            // dispatcher before touching WPF elements.
            PoleFormattingBar.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_popupTarget != null)
                {
                    ShowPopup(_popupTarget);
                }
                else
                {
                    CloseFormattingBar();
                }
            }));
        }

        public void ShowFormattingBar(FrameworkElement target, bool relaxed)
        {
            _popupTarget = target;

            // Only a relaxed request while the bar is hidden waits 500 ms; a relaxed request while
            // it is visible, and any non-relaxed request, get the zero reshow delay and fall to
            // the immediate branch.
            int delay = relaxed ? (PoleFormattingBar.IsVisible ? POPUP_DELAY_RESHOW : POPUP_DELAY_INITIAL) : POPUP_DELAY_RESHOW;
            if (delay > 0)
            {
                PopupTimer.Change(delay, Timeout.Infinite);
            }
            else
            {
                // Cancelling first stops an earlier armed tick from later overriding this
                // immediate show.
                PopupTimer.Change(Timeout.Infinite, Timeout.Infinite);
                ShowPopup(_popupTarget);
            }
        }

        public void HideFormattingBar(bool relaxed)
        {
            _popupTarget = null;
            // A relaxed hide of a visible bar is delayed 2000 ms, and hovering the bar in that
            // time cancels it; otherwise the bar closes now.
            if (PoleFormattingBar.IsVisible && relaxed)
            {
                PopupTimer.Change(POPUP_DELAY_HIDE, Timeout.Infinite);
            }
            else
            {
                PopupTimer.Change(Timeout.Infinite, Timeout.Infinite);
                CloseFormattingBar();
            }
        }

        private void AdjustPopupPlacement(FrameworkElement target)
        {
            // All placement is computed in the coordinates of the main window's grid named
            // mainGrid, then converted to canvas coordinates at the end.
            var mainView = Application.Current.MainWindow.FindVisualChild<Grid>("mainGrid");
            var mainViewSize = new Size(mainView.ActualWidth, mainView.ActualHeight);
            // DesiredSize is valid here because ShowPopup measured the bar before its first
            // placement.
            var popupSize = PoleFormattingBar.DesiredSize;

            // Get visible rectangle of target (in mainView coordinates)
            var targetRect = target.GetVisibleRect(mainView);
            if (targetRect.IsEmpty)
            {
                // Visible rectangle of target is empty when it is completely outside the visible area of the given ancestor
                // e.g a BreakerPole on Navigation bar being zoomed-in and scrolled beyond navigation frame
                // Windows 8.1 & later - BreakerPoleFormattingBar is shown at center of the label when the BreakerPole is off-screen
                // TransformToAncestor does not give zero Rectangle resulting in the popup bar to consider the Rect target as 
                // the corner of the label editor 
                targetRect = target.TransformToAncestor(mainView).TransformBounds(new Rect(0, 0, 0, 0));
            }

            // Calculate position of popup
            var popupLocation = new Point(0, 0);

            var navigationBar = target.FindVisualParent<CanvasNavigationBar>();
			// The label edit frame is the navigation bar's child found via its ZoomTarget; the
			// fallback placements below measure against it.
			var labelEditFrame = navigationBar.FindVisualChild<FrameworkElement>(navigationBar.ZoomTarget);

            if (PoleFormattingBar.Orientation == Orientation.Vertical)
            {
                // Place vertically
                popupLocation.Y = targetRect.Top;
                // Example: a bar 40 wide and a target starting at x 100 give X = 60, so the bar
                // sits just left of the target.
                if (targetRect.Left >= popupSize.Width)
                {
                    // Place on left of target
                    popupLocation.X = targetRect.Left - popupSize.Width;
                }
                else if (targetRect.Right >= popupSize.Width)
                {
                    // With too little room on the left but a target right edge at least the bar's
                    // width, the bar is pinned to the left edge.
                    popupLocation.X = 0;
                }
                else
                {
                    // Place over target
                    var dymoLabelEditFrame = labelEditFrame.FindVisualChild<LabelEditFrame>();
					var labelFrameRect = dymoLabelEditFrame.TransformToAncestor(mainView).TransformBounds(new Rect(0, 0, dymoLabelEditFrame.ActualWidth, dymoLabelEditFrame.ActualHeight));
                    // Otherwise the bar is placed at the right edge of the LabelEditFrame inside
                    // the label edit frame.
                    popupLocation.X = labelFrameRect.Right;
                }
            }
            else
            {
                // Place horizontally
                popupLocation.X = targetRect.Left;
                // Example: grid height 600, bar height 50, target top 520 and bottom 560 give 80 >
                // 50, but only 40 below the bottom, so Y = 550 and the bar is clamped to the
                // grid's bottom edge.
                if (mainViewSize.Height - targetRect.Top > popupSize.Height)
                {
                    // Place below target
                    if (mainViewSize.Height - targetRect.Bottom >= popupSize.Height)
                    {
                        popupLocation.Y = targetRect.Bottom;
                    }
                    else
                    {
                        popupLocation.Y = mainViewSize.Height - popupSize.Height;
                    }
                }
                else
                {
                    // Place over target
                    popupLocation.Y = labelEditFrame.TransformToAncestor(mainView).TransformBounds(new Rect(0, 0, labelEditFrame.ActualWidth, labelEditFrame.ActualHeight)).Top - popupSize.Height;
                }
            }

            // Set popup location
            var _popupLocation = mainView.TransformToDescendant(_poleEditorCanvas).Transform(popupLocation);
            // Coordinates are truncated to whole pixels when set on the canvas.
            Canvas.SetLeft(PoleFormattingBar, (int)_popupLocation.X);
            Canvas.SetTop(PoleFormattingBar, (int)_popupLocation.Y);
        }


        public void SetFormatBarBinding(DependencyProperty property, string name, object source, BindingMode mode = BindingMode.TwoWay)
        {
            // The path is resolved against the given source object rather than the bar's
            // DataContext, two-way unless told otherwise.
            var binding = new Binding(name);
            binding.Source = source;
            binding.Mode = mode;

            PoleFormattingBar.SetBinding(property, binding);
        }

        public void CloseFormattingBar()
        {
            if (PoleFormattingBar.IsVisible)
            {
                PoleFormattingBar.Visibility = Visibility.Hidden;
            }

            // Selection is cleared on every call, even if the bar was already hidden.
            ClearPoleSelection();
        }

        private void ClearPoleSelection()
        {
            PoleFormattingBar.ShowAllBreakers = false;
            // The active-breaker command is run with a null argument.
            PoleFormattingBar.SetActiveBreakerCommand.Execute(null);
        }

        private void ShowPopup(FrameworkElement target)
        {
            if (_poleEditorCanvas == null)
            {
                _poleEditorCanvas = Application.Current.MainWindow.FindVisualChild<Canvas>("poleEditorCanvas");

                // Applying the template and measuring with unlimited space fill DesiredSize so
                // that AdjustPopupPlacement can use it.
                _poleEditorCanvas.Children.Add(PoleFormattingBar);
                PoleFormattingBar.ApplyTemplate();
                PoleFormattingBar.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }


            // Placement runs before the bar is made visible, so it appears directly in its new
            // spot.
            AdjustPopupPlacement(target);

            PoleFormattingBar.Visibility = Visibility.Visible;
        }
    }
}
