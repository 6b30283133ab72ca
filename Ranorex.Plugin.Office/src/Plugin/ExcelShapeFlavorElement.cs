using System;
using System.Collections.Generic;
using System.Drawing;

using Microsoft.Office.Interop.Excel;

using NLog;

using Ranorex.Core;
using Ranorex.Core.WinApi;
using static Ranorex.Core.Util;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Excelshape flavor element implementation.
    /// </summary>
    public class ExcelShapeFlavorElement : FlavorElement
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly ExcelWorkSheetFlavorElement excelWorkSheetFlavorElement;
        private readonly string shapeName;
        private readonly object[] runtimeTokenValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelShapeFlavorElement"/> class.
        /// </summary>
        /// <remarks>
        /// Each ExcelShapeFlavorElement object is bound to a workbook, worksheet and shape in an Excel
        /// COM instance.
        /// </remarks>
        /// <param name="workSheetShape">Excel shape object.</param>
        /// <param name="excelWorkSheetFlavorElement">Excelworksheet where workSheetShape is placed.</param>
        public ExcelShapeFlavorElement(Shape workSheetShape, ExcelWorkSheetFlavorElement excelWorkSheetFlavorElement)
            : base(OfficeFlavor.FlavorName)
        {
            this.excelWorkSheetFlavorElement = excelWorkSheetFlavorElement;
            this.shapeName = workSheetShape.Name;
            this.runtimeTokenValues = new object[] {
                excelWorkSheetFlavorElement.WorkSheet.Name,
                workSheetShape.Name,
                excelWorkSheetFlavorElement.WorkBook.Name,
                excelWorkSheetFlavorElement.WorkSheet.Name
            };
        }

        /// <summary>
        /// Returns shape in underlying COM instance connected to this flavor element object.
        /// </summary>
        public Shape Shape
        {
            get
            {
                return this.WorkSheet.Shapes.Item(this.shapeName);
            }
        }

        /// <summary>
        /// Returns workbook in underlying COM instance connected to this flavor element.
        /// </summary>
        public Workbook WorkBook
        {
            get
            {
                return this.excelWorkSheetFlavorElement.WorkBook;
            }
        }

        /// <summary>
        /// Returns workbook window in underlying COM instance connected to this flavor element.
        /// </summary>
        public Window WorkBookWindow
        {
            get
            {
                return this.excelWorkSheetFlavorElement.WorkBookWindow;
            }
        }

        /// <summary>
        /// Returns worksheet in underlying COM instance connected to this flavor element.
        /// </summary>
        public Worksheet WorkSheet
        {
            get
            {
                return this.excelWorkSheetFlavorElement.WorkSheet;
            }
        }

        /// <summary>
        /// Returns worksheet flavor element in underlying COM instance connected to this flavor element.
        /// </summary>
        public ExcelWorkSheetFlavorElement WorkSheetFlavorElement
        {
            get
            {
                return this.excelWorkSheetFlavorElement;
            }
        }

        /// <summary>
        /// Gets the bounding rectangle of the underlying shape.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    Window window = this.WorkBookWindow;

                    float dZoomFactor = Convert.ToSingle(window.Zoom) / 100f;

                    // NOTE: Excelshape returns its width, left, height and top in points.
                    //		 The points are scaled according to the current zoom factor and
                    //		 the result is then converted into device dependent pixels.

                    int scaledWidth = Win32.PointsToPixels(Convert.ToSingle(this.Shape.Width * dZoomFactor));
                    int scaledHeight = Win32.PointsToPixels(Convert.ToSingle(this.Shape.Height * dZoomFactor));

                    // Calculating offset of visible window content (left, top)
                    Microsoft.Office.Interop.Excel.Range range = this.WorkBookWindow.VisibleRange;
                    int scaledlLeft = Win32.PointsToPixels(Convert.ToSingle((this.Shape.Left - Convert.ToSingle(range.Left)) * dZoomFactor));
                    int scaledlTop = Win32.PointsToPixels(Convert.ToSingle((this.Shape.Top - Convert.ToSingle(range.Top)) * dZoomFactor));

                    return new Rectangle(scaledlLeft, scaledlTop, scaledWidth, scaledHeight);
                }
            }
        }

        /// <summary>
        /// Indicates whether the element is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    return this.Shape.ControlFormat.Enabled;
                }
            }
        }

        /// <summary>
        /// Indicates whether the element has the focus.
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    if (!this.excelWorkSheetFlavorElement.HasFocus)
                        return false;

                    Shape selectedShape = this.WorkBookWindow.Selection as Shape;

                    if (selectedShape != null)
                        return selectedShape.Name == this.shapeName;
                    else
                    {
                        try
                        {
                            ShapeRange range = OfficePlugin.GetObjectProp(this.WorkBookWindow.Selection, "ShapeRange") as ShapeRange;
                            range.Item(this.shapeName);

                            return true;
                        }
                        catch (Exception ex)
                        {
                            logger.Debug(() => "Shape not in selection.\n" + ex);
                        }

                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the element rectangle is a Ranorex client
        /// rectangle.
        /// </summary>
        public override bool IsClientRectangle
        {
            get { return true; }
        }

        /// <summary>
        /// Indicates whether this shape is valid and can be used for
        ///  further inspection.
        /// </summary>
        public override bool Valid
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    return this.Shape != null;
                }
            }
        }

        /// <summary>
        /// Indicates if this shape is visible.
        ///
        /// A shape must be visible and its bounding box must intersect with the
        /// visible range of the workbook window.
        /// </summary>
        public override bool Visible
        {
            get
            {
                using (new EnUsCultureContext())
                {
                    Shape shape = this.Shape;

                    if (shape.Visible == 0 || !this.excelWorkSheetFlavorElement.Visible)
                        return false;

                    Rectangle visibleRange = ExcelRangeFlavorElement.GetRawRectFromRange(this.WorkBookWindow.VisibleRange);
                    Rectangle shapeBounding = new Rectangle((int)shape.Left, (int)shape.Top, (int)shape.Width, (int)shape.Height);

                    return visibleRange.IntersectsWith(shapeBounding);
                }
            }
        }

        /// <summary>
        /// Ensures that underlying shape is visible in spreadsheet.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool EnsureVisible()
        {
            using (new EnUsCultureContext())
            {
                if (!this.Visible)
                {
                    Shape shape = this.Shape;
                    this.WorkBookWindow.ScrollIntoView((int)shape.Left, (int)shape.Top, (int)shape.Width, (int)shape.Height, Type.Missing);
                }
            }

            return true;
        }

        /// <summary>
        /// Gives input focus to the underlying shape.
        /// </summary>
        public override void Focus()
        {
            using (new EnUsCultureContext())
            {
                this.excelWorkSheetFlavorElement.Focus();
                this.Shape.Select(Type.Missing);
            }
        }

        /// <summary>
        /// Returns shape specific attributes.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <returns>Attribute value if successful, otherwise null.</returns>
        public override object GetAttributeValue(Element element, string name)
        {
            try
            {
                using (new EnUsCultureContext())
                {
                    if (name == "alternativetext")
                        return this.Shape.AlternativeText;
                    else if (name == "name")
                        return this.shapeName;
                    else if (name == "autoshapetype")
                        return this.Shape.AutoShapeType;
                    else if (name == "formcontroltype")
                        return this.Shape.FormControlType;
                    else if (name == "placement")
                        return this.Shape.Placement;
                    else if (name == "type")
                        return this.Shape.Type;
                    else if (name == "zorderposition")
                        return this.Shape.ZOrderPosition;
                    else if (name == "objectprogid")
                        return this.Shape.OLEFormat.progID;
                    else if (name == "controlformatvalue")
                        return this.Shape.ControlFormat.Value;
                }
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Unable to retrieve property GetAttributeValue for attribute name: " + name + "\n" + ex);
            }

            return null;
        }

        /// <summary>
        /// Get the immediate child containing specified location and an
        /// recommanded value for refining mode during find-algorithm.
        /// </summary>
        /// <param name="screenLocation">Screen location.</param>
        /// <param name="refineMode">Refinement mode, defines what part of the hierarchy
        /// needs to be updated by the UI search algorithm.</param>
        /// <returns></returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // There are no children below this level in the hierarchy
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        /// Gets the capabilities of element.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="role">Element role.</param>
        /// <param name="capabilities">List of element capabilities.</param>
        /// <param name="preferredCap">Preferred capability.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Unknown;
            capabilities = new[] { OfficePlugin.ExcelShapeCapabilityName };
            preferredCap = OfficePlugin.ExcelShapeCapabilityName;
        }

        /// <summary>
        /// Invokes shape specific action.
        /// </summary>
        /// <param name="element">The caller element.</param>
        /// <param name="name">The name of the action.</param>
        /// <param name="args">The action arguments.</param>
        /// <returns>The action results.</returns>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "getexcelshapeobject")
            {
                return this.Shape;
            }
            else
                throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Can set the value of the attribute.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">Attribute value</param>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Gets the runtime token values.
        /// </summary>
        /// <returns></returns>
        protected override object[] GetRuntimeTokenValues()
        {
            return this.runtimeTokenValues;
        }
    }
}
