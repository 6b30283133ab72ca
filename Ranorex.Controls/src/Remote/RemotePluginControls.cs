/*
 * Creates the remote endpoints UI for a WPF or a Windows Forms host, or as a standalone owned
 * window. CreatePluginPadControl picks the content. When the WebDriver feature flag is on, that is
 * a pad view bound to the shared plugin service. Otherwise it is the first control found among the
 * loaded flavor plugins, or null. The WinForms path wraps WPF content in a host control and docks
 * it to fill.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Core;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Control = System.Windows.Forms.Control;
using DockStyle = System.Windows.Forms.DockStyle;

namespace Ranorex.Controls.Remote
{
    static class RemotePluginControls
    {
        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Win32 index for the window style, and the maximize-box style bit.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x00010000;

        /// <summary>
        /// Minimum size equals the given size, so the window can grow but never shrink below it.
        /// The global AllowToSwitchRoot flag is set before the content is built.
        /// </summary>
        public static Window AsWindow(IntPtr owner, Size size, bool allowToSwitchRoot = true)
        {
            var window = new Window();
            var wopmhelp = new WindowInteropHelper(window);
            // Setting Owner through the interop helper lets a native window handle own the WPF
            // window.
            wopmhelp.Owner = owner;
            window.Title = "Endpoints";
            window.Width = size.Width;
            window.Height = size.Height;
            window.MinHeight = window.Height;
            window.MinWidth = window.Width;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var winStyle = GetWindowLong(wopmhelp.Handle, GWL_STYLE);
            // Clears only the maximize-box bit, e.g. style & ~0x00010000, leaving all other style
            // bits as they were.
            SetWindowLong(wopmhelp.Handle, GWL_STYLE, winStyle & ~WS_MAXIMIZEBOX);
            window.ResizeMode = ResizeMode.CanResizeWithGrip;
            EndpointsViewModel.AllowToSwitchRoot = allowToSwitchRoot;
            // The show-state callback is a no-op for a standalone window.
            window.Content = InitPluginControlsForWpf(shown => { });
            return window;
        }

        public static object InitPluginControlsForWpf(Action<bool> onShowChanged)
        {
           return CreatePluginPadControl(onShowChanged);
        }

        public static Control InitPluginControlsForWinForms(Action<bool> onShowChanged)
        {
            object contentControl = CreatePluginPadControl(onShowChanged);
            Control control = null;

            // WPF content needs a WinForms host; anything else is taken to already be a WinForms
            // control and is cast directly.
            if (contentControl is UIElement element)
            {
                control = new RemotePluginWindowsFromsHost(element);
            }
            else
            {
                control = (Control)contentControl;
            }

            // The control is null when no plugin supplied one, so docking is skipped.
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
            }
            return control;
        }

        static object CreatePluginPadControl(Action<bool> onShowChanged)
        {
            if (FeatureFlags.WebDriver)
            {
                return new RemotePluginPadView { DataContext = new RemotePluginPadViewModel(RemotePluginService.Instance) };
            }
            else
            {
                foreach (var plugin in PluginManager.Instance.LoadedPlugins)
                {
                    if (plugin.Value is FlavorPlugin fp)
                    {
                        foreach (var pc in fp.PluginControls)
                        {
                            // The closure reads pc.Show when the event fires, so the callback
                            // receives the current state rather than the one captured at
                            // registration.
                            Func<bool> getShow = () => pc.Show;
                            pc.ShowChangedEvent += (_, __) => onShowChanged(getShow());
                            pc.Control.Dock = DockStyle.Fill;
                            // The initial show state is reported once before the control is
                            // returned.
                            onShowChanged(pc.Show);
                            // Returning inside the loop means only the first plugin control found
                            // is used.
                            return pc.Control;
                        }
                    }
                }

                return null;
            }
        }
    }
}
