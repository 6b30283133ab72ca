/*
 * Base window for the monitor dialogs that lets mouse clicks pass through and fades when the
 * cursor is over it. Once the native handle exists, the window is made click-through and
 * non-activating and a 50 ms timer starts. On each tick the cursor position is checked against the
 * window bounds and Opacity is set from the view model's user setting, halved while hovered.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using TestExecMonitor.ViewModels;

namespace TestExecMonitor
{
    /// <summary>
    /// This window base adapts the window opacity when the mouse cursor is hovering above the window.
    /// </summary>
    public abstract class HoverOpacityWindow : Window
    {
        const double fullyVisible = 1.0;
        private readonly DispatcherTimer mouseMoveTimer;

        private ProgressDialogViewModel ViewModel
        {
            // The cast throws if DataContext holds another type; a null DataContext yields null,
            // which the opacity code handles.
            get => (ProgressDialogViewModel)DataContext;
        }

        private Rect CurrentArea()
        {
            return new Rect(new Point(Left, Top), new Size(Width, Height));
        }

        protected HoverOpacityWindow()
        {
            mouseMoveTimer = new DispatcherTimer();
            mouseMoveTimer.Interval = TimeSpan.FromMilliseconds(50);
            mouseMoveTimer.Tick += Mouse_SetOpacityOnHover;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // let mouse click events pass through this window
            WindowsServices.SetWindowExTransparent(new WindowInteropHelper(this).Handle);

            // The timer starts only here, because the window handle does not exist before
            // OnSourceInitialized.
            mouseMoveTimer.Start();
        }

        private void Mouse_SetOpacityOnHover(object sender, EventArgs eventArgs)
        {
            // Cursor.Position is in device pixels, while Left, Top, Width and Height are
            // device-independent units.
            var mousePos = new Point(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
            var source = PresentationSource.FromVisual(this);
            if (source?.CompositionTarget != null)
            {
                // At 150% scaling, pixel (300, 150) becomes (200, 100), matching the window's own
                // coordinates.
                mousePos = source.CompositionTarget.TransformFromDevice.Transform(mousePos);
            }

            double windowOpacity = ViewModel?.UserSettings?.ProgressOpacity ?? fullyVisible;
            if (CurrentArea().Contains(mousePos))
            {
                // With ProgressOpacity 0.8, the hovered window drops to 0.4.
                Opacity = windowOpacity * 0.5;
            }
            else
            {
                Opacity = windowOpacity;
            }
        }
    }
}
