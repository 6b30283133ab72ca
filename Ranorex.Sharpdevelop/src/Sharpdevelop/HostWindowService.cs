/*
 * Lazily creates one IHostWindowProvider that wraps the workbench's WPF main window, so WinForms
 * code can use it as an owner window and read its state, bounds and size changes.
 */
using System;
using System.Windows.Forms;
using Ranorex.Controls.Infrastructure;
using ICSharpCode.SharpDevelop.Gui;
using System.Windows;
namespace Ranorex.Sharpdevelop
{
    sealed class HostWindowService
    {
        static IHostWindowProvider instance;
        internal static IHostWindowProvider Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (instance == null)
                    instance = CreateHostWindow();
                return instance;
            }
        }

        internal static IHostWindowProvider CreateHostWindow()
        {
            return new HostWindowWpf(WorkbenchSingleton.MainWindow);
        }
    }

    sealed class HostWindowWpf : IHostWindowProvider
    {
        Window wpfHost;

        public HostWindowWpf(Window wpfHost)
        {
            this.wpfHost = wpfHost;
            this.wpfHost.SizeChanged += new SizeChangedEventHandler(wpfHost_SizeChanged);
        }

        #region IHostWindowProvider Members
        /// <summary>
        /// Starting with an empty handler lets wpfHost_SizeChanged raise the event without a null
        /// check even when nobody has subscribed.
        /// </summary>
        public event Action<double, double> SizeChanged = new Action<double, double>((a, b) => { });
        public IWin32Window HostWindow
        {
            get { return this; }
        }

        IntPtr IWin32Window.Handle
        {
            get
            {
                // FromVisual returns null while the window has no presentation source, for example
                // before it is shown, and the handle is then IntPtr.Zero.
                var win32Window = PresentationSource.FromVisual(wpfHost) as System.Windows.Interop.IWin32Window;
                if (win32Window != null)
                    return win32Window.Handle;
                return IntPtr.Zero;
            }
        }

        public FormWindowState WindowState
        {
            get
            {
                // The casts rely on the WPF WindowState and WinForms FormWindowState enums sharing
                // values: Normal 0, Minimized 1, Maximized 2.
                return (FormWindowState)wpfHost.WindowState;
            }
            set
            {
                wpfHost.WindowState = (System.Windows.WindowState)value;
            }
        }

        public bool Visible
        {
            get { return wpfHost.IsVisible; }
        }

        public double Left
        {
            get { return wpfHost.Left; }
        }

        public double Top
        {
            get { return wpfHost.Top; }
        }

        public double Width
        {
            get { return wpfHost.Width; }
        }

        public double Height
        {
            get { return wpfHost.Height; }
        }

        public void Dispose()
        {
            // Unsubscribing and clearing the field makes a second Dispose do nothing.
            if (wpfHost != null)
            {
                wpfHost.SizeChanged -= wpfHost_SizeChanged;
                wpfHost = null;
            }
        }


        #endregion IHostWindowProvider Members

        private void wpfHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeChanged(e.NewSize.Width, e.NewSize.Height);
        }
    }
}
