/*
 * Extension methods that bridge WPF windows and WinForms handles. They set or read a WPF window's
 * owner handle and its own handle through WindowInteropHelper, and climb a WinForms control's
 * parent chain to its top-level control.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

using Control = System.Windows.Forms.Control;

namespace Ranorex.Controls.Utils
{
    /// <summary>
    /// helpers to handler wpf and winform windows together
    /// </summary>
    internal static class WindowHandleHelpers
    {
        public static void SetWin32Owner(this Window w, System.Windows.Forms.IWin32Window owner)
        {
            var windowInteropHelper = new WindowInteropHelper(w);
            // Unlike the getters, this has no null check, so owner must be non-null.
            windowInteropHelper.Owner = owner.Handle;
        }

        public static void SetWin32OwnerFromHandle(this Window w, IntPtr owner)
        {
            var windowInteropHelper = new WindowInteropHelper(w);
            windowInteropHelper.Owner = owner;
        }

        public static IntPtr GetWin32Owner(this Window w)
        {
            if (w == null)
            {
                return IntPtr.Zero;
            }

            var windowInteropHelper = new WindowInteropHelper(w);
            
            return windowInteropHelper.Owner;
        }

        public static IntPtr GetWindowHandle(this Window w)
        {
            if (w == null)
            {
                return IntPtr.Zero;
            }

            var windowInteropHelper = new WindowInteropHelper(w);

            // Handle stays IntPtr.Zero until the window's native window has been created.
            return windowInteropHelper.Handle;
        }

        public static Control GetRootControlFromHandle(this IntPtr handle)
        {
            // FromHandle returns null for handles not owned by a WinForms control, so the result
            // can be null.
            var p = Control.FromHandle(handle);

            while (p?.Parent != null)
            {
                p = p.Parent;
            }

            return p;
        }
    }
}
