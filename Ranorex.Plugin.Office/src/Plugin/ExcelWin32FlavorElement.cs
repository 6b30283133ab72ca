using System;
using System.Diagnostics;
using Ranorex.Core;
using Ranorex.Core.Testing;
using static Ranorex.Core.Util;
using Ranorex.Core.WinApi;
using Excel = Microsoft.Office.Interop.Excel;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Wraps a Win32FlavorElement and exposes the underlying Excel workbook via
	/// COM-Interop.
	/// </summary>
	public abstract class ExcelWin32FlavorElement : Win32FlavorElement
	{
		private Excel.Application excelApp;
		private Win32FlavorElement excelAppFlavorElement;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelWin32FlavorElement"/> class.
		/// </summary>
		/// <param name="handle">The win32 window handle.</param>
		public ExcelWin32FlavorElement(IntPtr handle) : base(handle, OfficeFlavor.FlavorName) { }
		
		/// <summary>
		/// Gets the underlying Excel instance.
		/// </summary>
		/// <value>The underlying Excel application.</value>
		public Excel.Application ExcelApp {
			get {
				try {
					if (Valid) {
						if (excelApp == null) {
							excelApp = ExcelAppFromHWin(ExcelAppFlavorElement.Handle);
						}
						return excelApp;
					}
				} catch {}
				return null;
			}
		}
		
		/// <summary>
		/// Gets the flavor element wrapping the main Excel window.
		/// </summary>
		/// <value> flavor element wrapping the main Excel window.</value>
		public Win32FlavorElement ExcelAppFlavorElement {
			get {
				if (excelAppFlavorElement == null)
					excelAppFlavorElement = new Win32FlavorElement(GetMainWindowHandle(Handle));
				return excelAppFlavorElement;
			}
		}
		
		#region internal helper methods
		
		/// <summary>
		/// Gets the Excel application instance associated with the given excel window.
		/// </summary>
		/// <returns>The Excel application instance.</returns>
		/// <param name="handle">The win32 handle of an excel window.</param>
		public static Excel.Application ExcelAppFromHWin (IntPtr handle) {
			var appWinHandle = IntPtr.Zero;
			return ExcelAppFromHWin (handle, ref appWinHandle);
		}
		
		/// <summary>
		/// Gets the Excel application instance associated with the given excel window.
		/// </summary>
		/// <returns>The Excel application instance.</returns>
		/// <param name="handle">The win32 handle of an excel window.</param>
		/// <param name="appWinHandle">The window handle of the corresponding MS-Excel application window.</param>
		public static Excel.Application ExcelAppFromHWin (IntPtr handle, ref IntPtr appWinHandle)
		{
			Excel.Application app = null;
			try {
				Excel.Window w = null;
				if (Win32Flavor.GetClassName(handle) == "EXCEL7") {
					w = ExcelWindowFromHWnd(handle);
				} else {
					w = ExcelWindowFromHWnd(ExcelWindowHwndFromHWnd(GetMainWindowHandle(handle)));
				}
				if (w != null) {
					app = w.Application;
				}
			} catch {}
			return app;
		}
		
		/// <summary>
		/// Gets the excel window from the given window handle.
		/// </summary>
		/// <returns>The excel window.</returns>
		/// <param name="handle">The window handle.</param>
		public static Excel.Window ExcelWindowFromHWnd (IntPtr handle)
		{
			Excel.Window window = null;
			try {
				window = (Excel.Window) Ranorex.Core.WinApi.Msaa.AccessibleObjectFromWindow (handle, Ranorex.Core.WinApi.Msaa.ObjectId.NativeOM);
			} catch {}
			return window;
		}
		
		/// <summary>
		/// Gets the window handle associated with a given excel workbook.
		/// </summary>
		/// <returns>The window handle of the given excel workbook window.</returns>
		/// <param name="handle">The window handle to the excel workbook - or its main host window.</param>
		public static IntPtr ExcelWindowHwndFromHWnd (IntPtr handle)
		{
			if (Win32Flavor.GetClassName(handle) == "EXCEL7")
				return handle;
			
			var reference = new IntPtr[1];
			Win32.EnumChildWindows (handle, IsWindowEXCEL7, reference);
			return reference[0];
		}
		
		internal static IntPtr GetMainWindowHandle(IntPtr handle) {
			int pid = 0;
			Win32.GetWindowThreadProcessId(handle, out pid);
			using(var p = Process.GetProcessById(pid))
				return p.MainWindowHandle;
		}
		#endregion

		static bool IsWindowEXCEL7 (IntPtr hwnd, object state)
		{
			var reference = (IntPtr[])state;
			
			if (Win32Flavor.GetClassName(hwnd) == "EXCEL7")
			{
				reference[0] = hwnd;
				return false;
			}
			
			return true;
		}
	}
}
