using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using static Ranorex.Core.Util;
using Ranorex.Plugin;
using Ranorex.Core.WinApi;
using Excel = Microsoft.Office.Interop.Excel;
using NLog;
using System.Runtime.InteropServices;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Wraps a Win32FlavorElement and exposes the underlying Excel workbook via COM-Interop.
	/// </summary>
	public class ExcelWorkbookFlavorElement : ExcelWin32FlavorElement
	{
		private readonly Excel.Workbook excelWorkBook;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private readonly Excel.Window excelWorkBookWindow;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelWorkbookFlavorElement"/> class.
		/// </summary>
		/// <param name="handle">The win32 window handle.</param>
		/// <param name="excelWorkBookName">The name of an excel-workbook.</param>
		public ExcelWorkbookFlavorElement(IntPtr handle, string excelWorkBookName) : base(handle)
		{
			excelWorkBookWindow = ExcelWindowFromHWnd(handle);
			excelWorkBook = ExcelApp.Workbooks.get_Item(excelWorkBookName);
		}

		/// <summary>
		/// Gets the underlying Excel workbook.
		/// </summary>
		/// <value> The underlying Excel workbook.</value>
		public Excel.Workbook WorkBook {
			get { return excelWorkBook; }
		}

		/// <summary>
		/// Gets the underlying Excel workbook window.
		/// </summary>
		/// <value> The underlying Excel workbook window.</value>
		public Excel.Window WorkBookWindow { get { return excelWorkBookWindow; } }

		/// <inheritdoc />
		public override bool HasFocus {
			get {
				using (new EnUsCultureContext())
				{
					var hasFocus = base.HasFocus;
					return hasFocus && excelWorkBook.Application.ActiveWorkbook.Name == WorkBook.Name;
				}
			}
		}
		
		/// <inheritdoc />
		public override bool Visible {
			get {
				return ExcelAppFlavorElement.Visible && WorkBookWindow.Visible;
			}
		}
		
		/// <inheritdoc />
		public override bool EnsureVisible()
		{
			using (new EnUsCultureContext())
			{
				try
				{
					WorkBook.Activate();
				}
				catch (COMException ex) {
					//This error states that the application is busy (e.g. due to a modal dialog), so we give base a try to make it visible
					if (ex.ErrorCode == -2146777998)
						base.EnsureVisible();
					else
						throw;
				}
			}
			return true;
		}
		
		/// <inheritdoc />
		public override Object GetAttributeValue(Element element, string name)
		{
			using (new EnUsCultureContext())
			{
				switch (name) {
					case "codename":
						return WorkBook.CodeName;
					case "fullname":
						return WorkBook.FullName;
					case "fullnameurlencoded":
						try {
							return OfficePlugin.GetObjectStringProp(WorkBook, "FullNameURLEncoded");
						} catch {
							return WorkBook.FullName;
						}
					case "name":
						return WorkBook.Name;
					case "path":
						return WorkBook.Path;
					case "isreadonly":
						return WorkBook.ReadOnly;
					case "saved":
						return WorkBook.Saved;
				}
			}
			return base.GetAttributeValue(element, name);
		}
		
		/// <inheritdoc />
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			var result = base.GetChildLineageFromPoint(screenLocation, out refineMode);
			try {
				if (result.Count > 0) {
					if (((Win32FlavorElement)result.Last.Value).ClassName.StartsWith("F3 Server"))
						result.Clear();
					else
						return result;
				}
				refineMode = FindRefineMode.None;
				var elementRectangle = ElementRectangle;
				
				if (elementRectangle.Contains(screenLocation))
				{
					//This will activate the window (e.g. if it is hidden because it has been opened with Excel.Application.Workbooks.OpenText())
					EnsureChildMSAARectanglesValid(elementRectangle);
					
					ExcelWorkSheetFlavorElement sheet = new ExcelWorkSheetFlavorElement(((Excel.Worksheet)WorkBook.ActiveSheet).Name, this);
					result = sheet.GetChildLineageFromPoint(screenLocation, out refineMode);
					if (result != null && result.Count > 0)
					{
						result.AddFirst(sheet);
					}
				}
			}
			catch (Exception ex)
			{
				refineMode = FindRefineMode.None;
				logger.Warn(() => "Unable to add office lineage \n" + ex);
			}
			return result;
		}
		
		/// <inheritdoc />
		public override void GetElementCapabilities(Element parent,
		                                            out Role role, out String[] capabilities,
		                                            out String preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			preferredCap = OfficePlugin.ExcelWorkBookCapabilityName;
			List<String> capList = new List<String>();
			foreach(var cap in capabilities)
				capList.Add(cap);
			capList.Add(OfficePlugin.ExcelWorkBookCapabilityName);
			capabilities = capList.ToArray();
		}
		
		/// <inheritdoc />
		public override Object InvokeAction(Element element, string name, Object[] args)
		{
			switch (name) {
				case "getexcelworkbookobject":
					return WorkBook;
			}
			return base.InvokeAction(element, name, args);
		}
		
		#region internal helper methods
		internal static ExcelWorkbookFlavorElement TryCreateFromHwnd (IntPtr hwnd)
		{
			using (new EnUsCultureContext())
			{
				var app = ExcelAppFromHWin(hwnd);
				if (app != null)
				{
					try {
						var window = ExcelWindowFromHWnd(hwnd);
						
						try {
							var workbook = app.Workbooks.get_Item(window.Caption);
							return new ExcelWorkbookFlavorElement(hwnd, workbook.Name);
						} catch (Exception ex) {
							logger.Debug(() => "Failed to retrieve workbook using Workbooks.get_Item(Win32.GetWindowText(hwnd))\n" + ex);
						}
						
						foreach (Excel.Workbook wb in app.Workbooks) {
							foreach (Excel.Window win in wb.Windows) {
								if ((string) window.Caption == (string) win.Caption) {
									return new ExcelWorkbookFlavorElement(hwnd, wb.Name);
								}
							}
						}
					}
					catch (Exception ex) {
						logger.Warn(() => "Failed to retrieve workbook: \n" + ex);
					}
				}
			}
			return null;
		}
		#endregion
		
		void EnsureChildMSAARectanglesValid(Rectangle elementRectangle)
		{
			//this forces the excel sheet to be visible and all its (sheet) children available.
			//the size of the window is sort of reset to the initial size
			Win32.SetWindowPos(this.Handle, IntPtr.Zero,
			                   0, 0, elementRectangle.Width,
			                   elementRectangle.Height + 1,
			                   Win32.SetWindowPosFlags.SWP_NOACTIVATE |
			                   Win32.SetWindowPosFlags.SWP_NOMOVE |
			                   Win32.SetWindowPosFlags.SWP_NOOWNERZORDER |
			                   Win32.SetWindowPosFlags.SWP_NOZORDER |
			                   Win32.SetWindowPosFlags.SWP_NOSENDCHANGING);
			
			Win32.SetWindowPos(this.Handle, IntPtr.Zero,
			                   0, 0, elementRectangle.Width,
			                   elementRectangle.Height,
			                   Win32.SetWindowPosFlags.SWP_NOMOVE |
			                   Win32.SetWindowPosFlags.SWP_NOZORDER |
			                   Win32.SetWindowPosFlags.SWP_NOACTIVATE |
			                   Win32.SetWindowPosFlags.SWP_NOOWNERZORDER);
		}
	}
}
