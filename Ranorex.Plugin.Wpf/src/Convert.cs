/*
 * Maps window states both ways between the WinForms FormWindowState enum and the WPF WindowState
 * enum, and a null input stays null.
 */
using System;
using System.Windows;
using Ranorex.Core;
using Ranorex.Core.Proxy;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Common;
using WinFormsNs = System.Windows.Forms;

namespace Ranorex.Plugin
{
	static class Convert
	{
        public static WindowState? From(WinFormsNs.FormWindowState? value)
		{
			if (value.HasValue == false) {
				return null;
			}
            switch (value.Value) {
                case WinFormsNs.FormWindowState.Maximized:
                    return WindowState.Maximized;
                case WinFormsNs.FormWindowState.Minimized:
                    return WindowState.Minimized;
                case WinFormsNs.FormWindowState.Normal:
                    return WindowState.Normal;
			}
			// Reached only when the value is none of the three named members, which C# enums
			// allow, and such a value maps to null rather than throwing.
			return null;
		}

		public static WinFormsNs.FormWindowState? From(WindowState? value)
		{
			if (value.HasValue == false) {
				return null;
			}
			switch (value.Value) {
				case WindowState.Maximized:
					return WinFormsNs.FormWindowState.Maximized;
				case WindowState.Minimized:
					return WinFormsNs.FormWindowState.Minimized;
				case WindowState.Normal:
					return WinFormsNs.FormWindowState.Normal;
			}
			return null;
		}
	}

}
