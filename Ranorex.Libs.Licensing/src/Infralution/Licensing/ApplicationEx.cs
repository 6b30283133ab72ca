/*
 * Finds the window that currently has focus so it can own a dialog. An active Windows Forms form
 * is preferred. Otherwise the active WPF window is wrapped as an IWin32Window, and null is
 * returned when neither exists.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Infralution.Licensing
{
    internal static class ApplicationEx
    {
        public static System.Windows.Forms.IWin32Window ActiveWindow
        {
            get
            {
                // Windows Forms
                if (Form.ActiveForm is { } form)
                    return form;

                // WPF
                if (System.Windows.Application.Current?.Windows.Cast<Window>().SingleOrDefault(w => w.IsActive) is { } window)
                    return new WpfWin32Window(window);

                // Reached when no form is active and there is either no WPF application or no
                // active WPF window.
                return null;
            }
        }

        // https://stackoverflow.com/questions/265085/shell-style-button-in-wpf/25870162#25870162
        private class WpfWin32Window : System.Windows.Forms.IWin32Window
        {
            private readonly nint handle;

            public WpfWin32Window(Window window)
            {
                // The handle is read once here, so the wrapper keeps whatever handle the window
                // had at construction.
                handle = new WindowInteropHelper(window).Handle;
            }

            public nint Handle
            {
                get { return handle; }
            }
        }
    }
}
