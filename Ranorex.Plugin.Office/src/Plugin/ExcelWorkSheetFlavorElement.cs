using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Microsoft.Office.Interop.Excel;
using NLog;
using Ranorex.Core;
using static Ranorex.Core.Util;
using Ranorex.Core.WinApi;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Excel WorkSheet FlavorElement definition
    /// </summary>
    public class ExcelWorkSheetFlavorElement : FlavorElement
    {
        #region Globals

        private const int ExcelBusyErrorCode = -2146777998;

        private readonly ExcelWorkbookFlavorElement excelWorkbookFlavorElement;
        private readonly Microsoft.Office.Interop.Excel.Worksheet excelWorkSheet;
        private readonly string excelWorkSheetName;
        private bool isClientRectangle;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #endregion Globals

        /// <summary>
        /// Constructs a new Excel WorkSheet FlavorElement using the given specifications.
        /// </summary>
        /// <param name="excelWorkSheetName">ExcelWorkSheet name</param>
        /// <param name="excelWorkbookFlavorElement">Associated Excel FlavorElement</param>
        public ExcelWorkSheetFlavorElement(string excelWorkSheetName, ExcelWorkbookFlavorElement excelWorkbookFlavorElement)
            : base(OfficeFlavor.FlavorName)
        {
            this.excelWorkbookFlavorElement = excelWorkbookFlavorElement;
            this.excelWorkSheetName = excelWorkSheetName;

            excelWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)WorkBook.Worksheets[excelWorkSheetName];
        }

        /// <summary>
        /// The associated workbook window
        /// </summary>
        public Microsoft.Office.Interop.Excel.Window WorkBookWindow
        {
            get { return excelWorkbookFlavorElement.WorkBookWindow; }
        }

        /// <summary>
        /// The associated WorkBook
        /// </summary>
        public Microsoft.Office.Interop.Excel.Workbook WorkBook
        {
            get { return excelWorkbookFlavorElement.WorkBook; }
        }

        /// <summary>
        /// The associated WorkSheet
        /// </summary>
        public Microsoft.Office.Interop.Excel.Worksheet WorkSheet
        {
            get { return excelWorkSheet; }
        }

        /// <summary>
        /// The element rectangle
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    if (!excelWorkbookFlavorElement.ExcelApp.ScreenUpdating)
                    {
                        try { excelWorkbookFlavorElement.ExcelApp.ScreenUpdating = true; }
                        catch (Exception ex) { logger.Warn(() => "Failed to set ExcelApp.ScreenUpdating\n" + ex); }
                    }

                    isClientRectangle = true;
                    if (!Visible) return Rectangle.Empty;

                    var rect = Rectangle.Empty;
                    var windowObj = WorkBookWindow;
                    var range = windowObj.VisibleRange;

                    var zoom = (double)windowObj.Zoom / 100;
                    if (windowObj.DisplayHeadings)
                    {
                        try
                        {
                            var topLeftX = Win32.PointsToPixels(Convert.ToSingle((double)range.Left * zoom));
                            var topLeftY = Win32.PointsToPixels(Convert.ToSingle((double)range.Top * zoom));
                            rect.X = windowObj.PointsToScreenPixelsX(topLeftX);
                            rect.Y = windowObj.PointsToScreenPixelsY(topLeftY);
                            isClientRectangle = false;
                        }
                        catch (Exception ex)
                        {
                            // PointsToScreenPixels() may fail sometimes
                            logger.Warn(() => "Excel PointsToScreenPixels failed\n" + ex);
                            try
                            {
                                using (var capture = Imaging.CaptureImageHidden(excelWorkbookFlavorElement.Handle))
                                using (var bwBmp = Imaging.Processing.ConvertRgbToGrayscaleImage(capture))
                                using (var edgeDetectedImage = Imaging.Processing.Filter(bwBmp, Imaging.Processing.LaplaceKernel3x3))
                                {
                                    var bounds = new Rectangle(0, 0, edgeDetectedImage.Width, edgeDetectedImage.Height);
                                    var locked = edgeDetectedImage.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                                    rect.Location = ImagingUnsafe.DetectIntersect(bounds, locked);   // Gets the top left corner of the work sheet
                                    edgeDetectedImage.UnlockBits(locked);
                                }
                            }
                            catch (Exception ex2)
                            {
                                logger.Warn(() => "Failed get the worksheet top left from ImagingUnsafe.DetectInterscect\n" + ex2);

                                //will not take into account some special cases, like select full column or row or ...
                                var maxRow = Math.Max(range.Row + range.Rows.Count - 1, 100);
                                var font = ((Microsoft.Office.Interop.Excel.Style)range.Style).Font;
                                var f = new Font(font.Name.ToString(),
                                                 Convert.ToSingle((double)font.Size));
                                var s = MeasureString(string.Format("{0}", maxRow), f);
                                rect.X = (int)((double)s.Width * zoom);
                                rect.Y = (int)((double)s.Height * zoom);
                            }
                        }
                    }

                    var w = Win32.PointsToPixels(Convert.ToSingle((double)range.Width * zoom));
                    var h = Win32.PointsToPixels(Convert.ToSingle((double)range.Height * zoom));

                    return new Rectangle(rect.X, rect.Y, w, h);
                }
            }
        }

        // http://stackoverflow.com/questions/1024421/how-to-calculate-string-width-in-pixels-in-c-sharp
        private static SizeF MeasureString(string s, Font font)
        {
            //If you want to do lots of these measurements you can avoid lots of GC by keeping this 
            //bitmap in scope.
            using (Bitmap b = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    return g.MeasureString(s, font);
                }
            }
        }

        /// <summary>
        /// A boolean value that indicates whether the element is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                using (new EnUsCultureContext())
                    return excelWorkbookFlavorElement.Enabled && !WorkBook.ReadOnly;
            }
        }

        /// <summary>
        /// A boolean value that indicates whether the element has the focus
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                using (new EnUsCultureContext())
                    return excelWorkbookFlavorElement.HasFocus && ((Microsoft.Office.Interop.Excel.Worksheet)WorkBookWindow.ActiveSheet).Name == WorkSheet.Name;
            }
        }

        /// <summary>
        /// Indicates whether a RootElement is required to get the element into where the element was searched.
        /// </summary>
        public override bool IsClientRectangle { get { return isClientRectangle; } }

        /// <summary>
        /// A boolean value that indicates whether the element has been validated
        /// </summary>
        public override bool Valid
        {
            get
            {// No need to user-trigger nested Excel elements, since if the parent Excel element doesn't exist, the element isn't valid
                return WorkSheet != null;
            }
        }

        /// <summary>
        /// A boolean value that indicates whether the element is visible
        /// </summary>
        public override bool Visible
        {
            get
            {
                using (new EnUsCultureContext())
                    return excelWorkbookFlavorElement.Visible && WorkSheet.Visible == XlSheetVisibility.xlSheetVisible && ((Microsoft.Office.Interop.Excel.Worksheet)WorkBookWindow.ActiveSheet).Index == WorkSheet.Index;
            }
        }

        /// <summary>
        /// Makes sure that the element is visible.
        /// </summary>
        /// <returns>True if the element was successfully made visible;
        /// otherwise false.</returns>
        public override bool EnsureVisible()
        {
            using (new EnUsCultureContext())
            {
                try
                {
                    WorkSheet.Activate();
                    WorkSheet.Visible = XlSheetVisibility.xlSheetVisible;
                }
                catch (System.Runtime.InteropServices.COMException x)
                {
                    if (x.ErrorCode != ExcelBusyErrorCode)
                        throw;
                }
            }
            return true;
        }

        /// <summary>
        /// Focusses the element.
        /// The focus can only be set on elements that
        /// can receive input focus -- like text boxes.
        /// </summary>
        public override void Focus()
        {
            using (new EnUsCultureContext())
            {
                try
                {
                    WorkBookWindow.Activate();
                    WorkSheet.Activate();
                    excelWorkbookFlavorElement.Focus();
                }
                catch (System.Runtime.InteropServices.COMException x)
                {
                    if (x.ErrorCode != ExcelBusyErrorCode)
                        throw;
                }
            }
        }

        /// <summary>
        /// Returns the value of a given attribute.
        /// </summary>
        /// <param name="element">The element for which to query the attribute.</param>
        /// <param name="name">The name of the attribute to query.</param>
        /// <returns>An untyped object that represents the value of the attribute.</returns>
        public override object GetAttributeValue(Element element, string name)
        {
            using (new EnUsCultureContext())
            {
                var worksheet = WorkSheet;
                if (worksheet != null)
                {
                    switch (name)
                    {
                        case "name":
                            return worksheet.Name;

                        case "index":
                            return worksheet.Index;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the element under the given point and its lineage.
        /// </summary>
        /// <param name="screenLocation">The point at which to retrieve the element.</param>
        /// <param name="refineMode">Refinement mode</param>
        /// <returns>A list of FlavorElements.</returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;

            var lineage = new LinkedList<FlavorElement>();

            try
            {
                var range = WorkBookWindow.RangeFromPoint(screenLocation.X, screenLocation.Y) as Microsoft.Office.Interop.Excel.Range;
                if (range != null)
                {// Middle click doesn't retrieve range and aborts
                    RangeBounds bounds = ExcelWorkSheetElementRule.GetApplicableRangeBounds(WorkBookWindow, WorkSheet);
                    var rowFlavor = new ExcelRangeFlavorElement(Role.Table, Role.Row, ExcelRangeFlavorElement.GetRowAddress(range.Row, bounds.StartColumn, bounds.EndColumn), WorkBook.Name, WorkSheet.Name, this);
                    lineage.AddFirst(rowFlavor);
                    refineMode = rowFlavor.AddChildCell(lineage, range);
                }
            }
            catch (Exception ex)
            {
                refineMode = FindRefineMode.SearchHierarchy;
                lineage.Clear();
                logger.Warn(() => "Unable to add office lineage \n" + ex);
            }

            return lineage;
        }

        /// <summary>
        /// Returns the preferred capability for a given element.
        /// </summary>
        /// <param name="parent">The parent whose preferred role to retrieve.</param>
        /// <param name="role">The preferred role to use for the element.</param>
        /// <param name="capabilities">The capabilities to use for the element.</param>
        /// <param name="preferredCap">The preferred capability of the element.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
            out string preferredCap)
        {
            role = Role.Table;
            capabilities = new[] { OfficePlugin.ExcelWorkSheetCapabilityName };
            preferredCap = role.Name;
        }

        /// <summary>
        /// Invokes a generic action on the element.
        /// </summary>
        /// <param name="element">The element for which to invoke an action.</param>
        /// <param name="name">The name of the action to invoke.</param>
        /// <param name="args">An array containing the action's arguments.</param>
        /// <returns> The action's return value.</returns>
        public override object InvokeAction(Element element, string name, params object[] args)
        {
            switch (name)
            {
                case "getexcelworksheetobject":
                    return WorkSheet;
            }
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Sets the value of a given attribute.
        /// </summary>
        /// <param name="element">The element for which to query the attribute.</param>
        /// <param name="name">The name of the attribute to query.</param>
        /// <param name="value">The new value of the attribute.</param>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Return defining props
        /// </summary>
        /// <returns>Array of defining props</returns>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { excelWorkbookFlavorElement.Handle, excelWorkSheetName };
        }
    }
}
