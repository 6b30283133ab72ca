using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

using Excel = Microsoft.Office.Interop.Excel;

using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Reporting;
using Ranorex.Core.WinApi;
using static Ranorex.Core.Util;
using System.Reflection.Emit;
using System.Windows.Forms;
using NLog;

namespace Ranorex.Plugin
{
	/// <summary>
	/// ExcelRangeFlavorElement
	/// </summary>
	public class ExcelRangeFlavorElement : FlavorElement
	{		
		const int VBA_E_IGNORE = unchecked((int)0x800AC472);
		Role elementRole;
		Role parentElementRole;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		ExcelWorkSheetFlavorElement excelWorkSheetFlavorElement;
		string address;
		object[] runtimeTokenValues;
		Excel.Range range;
		/// <summary>
		/// Creates an ExcelRangeFlavorElement
		/// </summary>
		/// <param name="parentElementRole">Role of the parent element.</param>
		/// <param name="elementRole">The element's role.</param>
		/// <param name="adderss">The element's address.</param>
		/// <param name="workbookName">The element's workbook name</param>
		/// <param name="workSheetName">The element's worksheet name.</param>
		/// <param name="excelWorkSheetFlavorElement">The element's worksheet flavor element.</param>
		public ExcelRangeFlavorElement(Role parentElementRole, Role  elementRole,
		                               string adderss, string workbookName,
		                               string workSheetName, ExcelWorkSheetFlavorElement excelWorkSheetFlavorElement)
			: base(OfficeFlavor.FlavorName)
		{
			this.address = adderss;
			this.elementRole = elementRole;
			this.parentElementRole = parentElementRole;
			this.excelWorkSheetFlavorElement = excelWorkSheetFlavorElement;
			runtimeTokenValues = new object[] { parentElementRole, elementRole, adderss, workbookName, workSheetName};
		}

		///<summary>
		///The excel range that FlavorElement represents.		
		///</summary>
		public Excel.Range Range {
			get {
				try {
					if(range == null)
					{
						range = (Excel.Range)WorkSheet.get_Range(address, Missing.Value);
					}
					return range;
				}
				catch
				{
				}
				return null;
			}
		}
		///<summary>
		///The Workbook  of TheExcelRangeFlavorElement element.		
		///</summary>
		public Excel.Workbook WorkBook {
			get {
				return this.excelWorkSheetFlavorElement.WorkBook;
			}
		}
		///<summary>
		///The Workbook window of the workbook.		
		///</summary>
		public Excel.Window WorkBookWindow {
			get {
				return this.excelWorkSheetFlavorElement.WorkBookWindow;
			}
		}
		///<summary>
		///The Workbook sheet of the TheExcelRangeFlavorElement.		
		///</summary>
		public Excel.Worksheet WorkSheet {
			get {
				return this.excelWorkSheetFlavorElement.WorkSheet;
			}
		}
		///<summary>
		///The ExcelWorkSheetFlavorelement of the workbook.		
		///</summary>
		public ExcelWorkSheetFlavorElement WorkSheetFlavorElement {
			get {
				return this.excelWorkSheetFlavorElement;
			}
		}
		
		///<summary>
		///The bounding rectangle of the element.
		///</summary>
		public override Rectangle ElementRectangle {
			get {
				using (new EnUsCultureContext())
				{
					Excel.Range range = Range;
					Excel.Window window = WorkBookWindow;
					float scaleFactor = Convert.ToSingle(window.Zoom) / 100f;
					
					//Update the range to required role when the range type is cell but elementRole is Row/Column
					if(this.elementRole == Role.Row) {
						int row = range.Row + 1 - window.VisibleRange.Row ;
						range = (Excel.Range)window.VisibleRange.Rows[row];
					}
					if(this.elementRole == Role.Column) {
						int column = range.Column + 1 - window.VisibleRange.Column;
						range = (Excel.Range)window.VisibleRange.Columns[column];
					}
					int width = Convert.ToInt32(Ranorex.Core.WinApi.Win32.PointsToPixels(Convert.ToSingle(range.Width) * scaleFactor));
					int height = Convert.ToInt32(Ranorex.Core.WinApi.Win32.PointsToPixels(Convert.ToSingle(range.Height) * scaleFactor));
					int x = 0;
					int y = 0;
					
					if((this.parentElementRole == Role.Column) || (this.elementRole == Role.Row)) {
						y = Convert.ToInt32(Ranorex.Core.WinApi.Win32.PointsToPixels((Convert.ToSingle(range.Top) - Convert.ToSingle(window.VisibleRange.Top)) * scaleFactor));
					} else if((this.parentElementRole == Role.Row) || (this.elementRole == Role.Column)) {
						x = Convert.ToInt32(Ranorex.Core.WinApi.Win32.PointsToPixels((Convert.ToSingle(range.Left) - Convert.ToSingle(window.VisibleRange.Left)) * scaleFactor));
					}

					return new Rectangle(x, y, width, height);
				}
			}
		}

		///<summary>
		///Gets a value indicating whether the ExcelRangeFlavorElement is enabled.
		///</summary>
		public override bool Enabled {
			get {
				using (new EnUsCultureContext()) {
					return !Range.Worksheet.ProtectContents || Convert.ToBoolean(!Range.Locked);
				}
			}
		}
		

		///<summary>
		///Returns if the element has the input focus
		///</summary>
		public override bool HasFocus {
			get {
				using (new EnUsCultureContext()) {
					Excel.Window window = WorkBookWindow;
					
					try {
						return (IntersectRanges(window.Application, Range, window.ActiveCell) != null);
					} catch(COMException e) {
						/*
							This can throw a COM Exception "You cannot combine multiple selection and overlapping selection."
						*/
						return (!IntersectRangeRects(Range, window.ActiveCell).IsEmpty);
					}
				}
			}
		}
		
		/// <summary>
		/// Only used if flavored with Provider queries
		/// </summary>
		public override bool IsClientRectangle {
			get {return true;}
		}
		
		///<summary>
		///Gets a value indicating whether the ExcelRangeFlavorElement is Valid.
		///</summary>
		public override bool Valid {
			get {
				using (new EnUsCultureContext()) {
					return (Range != null);
				}
			}
		}
		
		///<summary>
		///Gets a value indicating whether the ExcelRangeFlavorElement is visible.
		///</summary>
		public override bool Visible {
			get {
				using (new EnUsCultureContext()) {
					Excel.Range visibleRange = WorkBookWindow.VisibleRange;
					int visibleRow = visibleRange.Row;
					int maxVisibleRow = visibleRow + (visibleRange.Rows.Count - 1);
					int row = Range.Row;
					
					if((elementRole == Role.Cell) || (elementRole == Role.Row)) {
						if(row < visibleRow || row > maxVisibleRow) {
							return false;
						}
					}
					if(elementRole == Role.Column) {
						if(row > maxVisibleRow || ((row + Range.Rows.Count) < visibleRow)) {
							return false;
						}
					}
				
					int visibleColumn = visibleRange.Column;
					int maxVisibleColumn = visibleColumn + (visibleRange.Columns.Count - 1);
					int column = Range.Column;
						
					if((elementRole == Role.Cell) || (elementRole == Role.Column)) {
						if(column < visibleColumn || column > maxVisibleColumn) {
							return false;
						}
					}
					if(elementRole == Role.Row) {
						if(column > maxVisibleColumn || ((column + Range.Columns.Count) < visibleColumn)) {
							return false;
						}
					}
				
					try {
						if((elementRole == Role.Cell)) {
							if((int)Range.ColumnWidth == 0 || (int)Range.RowHeight == 0) {
								return false;
							}
						}
						if(elementRole == Role.Row) {
							if((int)Range.RowHeight == 0) {
								return false;
							}
						}
						if(elementRole == Role.Column) {
							if((int)Range.ColumnWidth == 0) {
								return false;
							}
						}
					}  catch(Exception ex) {
						logger.Warn(() => "Failed to get visibility of range from range \n" + ex);
					}
					
					if(!excelWorkSheetFlavorElement.Visible) {
						return false;
					}

					return true;
				}
			}
		}
		
		/// <summary>
		/// Check if FlavorElement is inside possible scroll region (clipped out).
		/// If not, try to scroll it into the scrollable region.
		/// </summary>
		/// <returns><c>true</c>, if visible or scrolling is success, <c>false</c> otherwise.</returns>
		public override bool EnsureVisible() {
			using (new EnUsCultureContext()) {
				if(!Visible) {
					try {
						var raw = GetRawRectFromRange(Range);
						WorkBookWindow.ScrollIntoView(raw.Left, raw.Top, raw.Width, raw.Height, Missing.Value);
					} catch(COMException e) {
						if(e.ErrorCode != VBA_E_IGNORE) {
							throw;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Select this Range. Doesn't activate window.
		/// </summary>
		public override void Focus()
		{
			using (new EnUsCultureContext()) {
				// Activate the WorkBook containing the sheet
				// See http://msdn.microsoft.com/en-us/library/aa271277%28v=vs.71%29.aspx
				try {
					this.excelWorkSheetFlavorElement.Focus();
					Range.Select();
					Range.Activate();
				} catch(COMException e) {
					/* Observed when a dialog is modal on the window.
					 * No need to force. The TargetCapturedException
					 * is caught by Ranorex.Core.Testing.Action.BeforeExecute.
					 */
					if(e.ErrorCode != VBA_E_IGNORE) {
						throw;
					}
				}

			}
		}

		///<summary>
		///Gets a attribute value with the given name.
		///</summary>
		public override object GetAttributeValue(Element element, string name)
		{
			using (new EnUsCultureContext()) {
				if(name == "selected") {
					return IsRangeInSelectionRange(Range);
				}
				if(name == "address") {
					return this.address;
				}
				if(name == "name") {
					return null;
				}
				Role role = element.Role;
				if((role == Role.Row) && (name == "index")) {
					return (element.ChildIndex + 1);
				}
			
				if(role == Role.Row) {
					return Range.Row;
				}
				if(role == Role.Column) {
					if(name == "index") {
						return Range.Column;
					} else if(name == "text") {
						return GetColumName(Range.Column);
					}
				} else if(role == Role.Cell) {
					if(name == "text") {
						return Range.Text;
					} else if(name == "image") {
						// not Available
						return null;
					} else if(name == "columnindex") {
						return Range.Column;
					} else if(name == "rowindex") {
						return Range.Row;
					} else if(name == "isheader") {
						/* NOTE 1: This throws a COMException if the cast fails.
						 *  Description: Unable to cast COM object of type
						 *  'System.__ComObject' to interface type
						 *  'Microsoft.Office.Interop.Excel.Range'.
						 *  This operation failed because the QueryInterface
						 *  for the interface #{f145fe75-bea4-4b07-b8e2-b608249028b7}
						 *  failed due to the following error: No such interface
						 *  supported (Exception from HRESULT: 0x80004002
						 *  (E_NOINTERFACE)).
						 *
						 * NOTE 2: This can throw
						 *  System.Runtime.InteropServices.COMException
						 *  returning HRESULT -2146959355 (0x80080005).
						 */
						try {
							return Range.LocationInTable == Excel.XlLocationInTable.xlColumnHeader;
						}
						catch{
							return false;
						}
					}
				}
				return null;
			}
		}

		///<summary>
		///Gets the child lineage element at the given location.
		///</summary>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;

			var lineage = new LinkedList<FlavorElement>();

			try {
				if(this.elementRole == Role.Row || this.elementRole == Role.Column) {
					// Incomming co-ordinate is always screen coordinate
					object rangeFromScreenPoint = WorkBookWindow.RangeFromPoint(screenLocation.X, screenLocation.Y);
					if(rangeFromScreenPoint != null) {
						// Excel mostly likely returns point from the visible range object.
						// If it can't return any range handle, probably it returns NULL.
						refineMode = AddChildCell(lineage, rangeFromScreenPoint as Excel.Range);
					}
				} // else: We already have cell child
			}
			catch (Exception ex) {
				refineMode = FindRefineMode.SearchHierarchy;
				lineage.Clear();

				logger.Warn(() => "Unable to add office lineage \n" + ex);
			}

			return lineage;
		}

		///<summary>
		///Returns the cpabilities of the element.
		///</summary>
		public override void GetElementCapabilities(Element parent,out Role role,out string[] capabilities,out string preferredCap)
		{
			role = this.elementRole;

			capabilities = new string[] {OfficePlugin.ExcelRangeCapabilityName};
			preferredCap = role.Name;
			return;
		}
		///<summary>
		///Invokes the action with the given name using the given arguments.
		///</summary>
		public override object InvokeAction(Element element,string name,object[] args)
		{
			if(name == "getexcelrangeobject") {
				return Range;
			}
			using (new EnUsCultureContext()) {
				if(name == "select") {
					Range.Select();
					return null;
				}
			}

			throw new NotSupportedException("The operation is not supported.");
		}
		
		///<summary>
		///Sets the attribute value
		///</summary>
		public override void SetAttributeValue(Element element,string name,object value)
		{
			if(name == "selected") {
				AssertArgumentType(typeof(bool), value);
				using (new EnUsCultureContext()) {
					if(!Convert.ToBoolean(value)) {
						RemoveRangeFromSelectionRange();
						return;
					}
					AddRangeToSelectedRange();
				}
			}
		}
		#region ExcelCommon
		/// <summary>
		/// 
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		/// <param name="row">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="startCol">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="endCol">
		/// A <see cref="System.Int32"/>
		/// </param>
		internal static string GetRowAddress(int row, int startCol = 0, int endCol = 0)
		{
			if(row <= 0) throw new ArgumentOutOfRangeException("row", "Value must be greater than 0.");
			if(startCol > 0 && endCol <= 0) throw new ArgumentOutOfRangeException("endCol", "Value must be greater than 0 if startCol param is greater than 0.");
			if(endCol > 0 && startCol <= 0) throw new ArgumentOutOfRangeException("startCol", "Value must be greater than 0 if endCol param is greater than 0.");

			return GetCellAddress(row, startCol) + ":"+ GetCellAddress(row, endCol);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		/// <param name="col">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="startRow">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="endRow">
		/// A <see cref="System.Int32"/>
		/// </param>
		internal static string GetColumnAddress(int col, int startRow = 0, int endRow = 0)
		{
			if(col <= 0) throw new ArgumentOutOfRangeException("col", "Value must be greater than 0.");
			if(startRow > 0 && endRow <= 0) throw new ArgumentOutOfRangeException("endRow", "Value must be greater than 0 if startRow param is greater than 0.");
			if(endRow > 0 && startRow <= 0) throw new ArgumentOutOfRangeException("startRow", "Value must be greater than 0 if endRow param is greater than 0.");

			return (startRow > 0)
				? GetCellAddress(startRow, col) + ":" + GetCellAddress(endRow, col)
				: GetColumName(col) + ":" + GetColumName(col);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		/// <param name="row">
		/// A <see cref="System.Int32"/>
		/// </param>
		/// <param name="col">
		/// A <see cref="System.Int32"/>
		/// </param>
		internal static string GetCellAddress(int row, int col)
		{
			return string.Format("{0}{1}",
			                     GetColumName(col),
			                     row);
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		/// <param name="r">
		/// A <see cref="Excel.Range"/>
		/// </param>
		internal static string GetRangeAddress(Excel.Range r)
		{
			return r.get_AddressLocal(true, true, Excel.XlReferenceStyle.xlA1, false, Missing.Value).Replace("$", "");
		}
		
		internal static Rectangle GetRawRectFromRange(Excel.Range range) {
			return new Rectangle(Convert.ToInt32(range.Left), Convert.ToInt32(range.Top), Convert.ToInt32(range.Width), Convert.ToInt32(range.Height));
		}
		
		internal static Excel.Range IntersectRanges(Excel.Application app, Excel.Range range1, Excel.Range range2) {
			try {
				using (new EnUsCultureContext()) {
					return app.Intersect(range1, range2, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				}
			} catch(COMException e) {
				 logger.Warn(() => "Failed get intersected range from the excel application object\n" + e);
				throw;
			}
		}
		
		internal static Excel.Range UnionRanges(Excel.Application app, Excel.Range range1, Excel.Range range2) {
			try {
				using (new EnUsCultureContext()) {
					return app.Union(range1, range2, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				}
			} catch(COMException e) {
				logger.Warn(() => "Failed get unioned range from the excel application object\n" + e);
				throw;
			}
		}
		#endregion
		
		internal FindRefineMode AddChildCell(LinkedList<FlavorElement> lineage, Excel.Range range) {
			FindRefineMode retVal = FindRefineMode.SearchHierarchy;
			if(range != null) {
				if(this.elementRole == Role.Row || this.elementRole == Role.Column) {
					ExcelRangeFlavorElement cellFlavor = new ExcelRangeFlavorElement(this.elementRole, Role.Cell, GetCellAddress(range.Row, range.Column), this.WorkBook.Name, this.WorkSheet.Name, this.excelWorkSheetFlavorElement);
					lineage.AddLast(cellFlavor);
					retVal = FindRefineMode.None;
				}
			}
			return retVal;
		}
		
		/// <summary>
		/// Access RuntimeToken values, whch are used internally by Ranorex.Core.Adapter.RuntimeTokenGenerator.
		/// </summary>
		/// <returns>
		/// An <see cref="System.Object"/>
		/// </returns>
		protected override object[] GetRuntimeTokenValues()
		{
			return runtimeTokenValues;
		}
		
		static string GetColumName(int c) {
			string col = "";
			if(c > 0)
			{
				c--;
				do
				{
					char letter = (char)('A' + (c % 26));
					col = letter + col;
					c = (int)(c / 26) - 1;
				} while(c >= 0);
			}
			return col;
		}

		/// <summary>
		/// IntersectRanges sometimes returns COMException "You cannot combine multiple selection and overlapping selection".
		/// This calculates taking rectangles instead of Range objects
		/// </summary>
		/// <returns>The rect from range.</returns>
		/// <param name="range1">Range1.</param>
		/// <param name="range2">Range2.</param>
		static Rectangle IntersectRangeRects(Excel.Range range1, Excel.Range range2) {
			return Rectangle.Intersect(GetRawRectFromRange(range1), GetRawRectFromRange(range2));
		}

		void AddRangeToSelectedRange() {
			try {
				Excel.Window window = WorkBookWindow;
				Excel.Application app = window.Application;
				Excel.Range unionRange = UnionRanges(app, Range, window.RangeSelection);

				if(unionRange != null) {
					unionRange.Select();
				}
			} catch(COMException e) {
				logger.Warn(() => "Failed to add range to selected range.\n" + e);
				throw;
			}
		}
		
		bool IsRangeInSelectionRange(Excel.Range range) {
			Excel.Window window = WorkBookWindow;
			var app = window.Application;
			var selectedRange = window.RangeSelection;

			try {
				return (IntersectRanges(app, selectedRange, range) != null);
			} catch(COMException e) {
				/*
					This can throw a COM Exception "You cannot combine multiple selection and overlapping selection."
					*/
				var intersectRange2 = IntersectRangeRects(selectedRange, range);
				return !(intersectRange2.IsEmpty);
			}
		}
		
		void RemoveRangeFromSelectionRange() {
			Excel.Window window = WorkBookWindow;
			Excel.Application app = window.Application;
			Excel.Range mainRange = window.RangeSelection;
			Excel.Range resultantRange = null;
			Excel.Range currentRange = Range;
			
			try {
				foreach(Excel.Range iter in mainRange) {
					if(IntersectRanges(app, iter, currentRange) == null) { /* No intersection */
						if(resultantRange == null) {
							resultantRange = iter;
						} else {
							resultantRange = UnionRanges(app, iter, resultantRange);
						}
						if(resultantRange == null) {
							break;
						}
					}
				}
				if(resultantRange != null) {
					resultantRange.Select();
				}
			} catch(COMException e) {
				logger.Warn(() => "Failed to remove range to selected range\n" + e);
				throw;
			}
		}
	}
}
