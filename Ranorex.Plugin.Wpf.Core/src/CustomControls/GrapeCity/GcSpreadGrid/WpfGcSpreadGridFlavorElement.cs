/*
 * Represents a spread grid control as a table element. Its own state and geometry come from its
 * apparent parent, while cell operations run as named method calls on the remote object. Cell
 * elements hold only indices and call GetCellRectangle, IsCellInView, GetCellText and SelectCell
 * on this class. Writes on a cell arrive in SetAttributeValue, which turns text and selected into
 * remote calls and forwards all other writes. Remote results are checked for type, and an
 * unexpected shape becomes a neutral value such as 0, an empty rectangle or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Common.Extensions;
using Ranorex.Core;

namespace Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid
{
    internal class WpfGcSpreadGridFlavorElement : WpfCoreFlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        /// <summary>
        /// Names of the remote methods invoked for cell operations. GetCellText and GetCellValue
        /// pass their method names as string literals instead.
        /// </summary>
        private const string SelectCellMethodName = "GcSpreadGridSelectCell";
        private const string SetCellTextMethodName = "GcSpreadGridSetCellText";
        private const string GetCellDisplayBoundsMethodName = "GcSpreadGridGetCellDisplayBounds";
        private const string IsCellInViewMethodName = "GcSpreadGridIsCellInView";

        public WpfGcSpreadGridFlavorElement(WpfRemoteObject proxy, Win32FlavorElement containingElement, WpfCoreFlavorElement apparentParent)
            : base(proxy, containingElement, apparentParent, WpfChildElementStrategy.Instance)
        {
        }

        public override bool Valid
        {
            get { return ApparentParent.Valid; }
        }

        public override Rectangle ElementRectangle
        {
            get { return ApparentParent.ElementRectangle; }
        }

        public override bool IsClientRectangle
        {
            get { return ApparentParent.IsClientRectangle; }
        }

        public override bool Visible
        {
            get { return ApparentParent.Visible; }
        }

        public override bool HasFocus
        {
            get { return ApparentParent.HasFocus; }
        }

        public override bool Enabled
        {
            get { return ApparentParent.Enabled; }
        }

        public override bool EnsureVisible()
        {
            return ApparentParent.EnsureVisible();
        }

        public override void Focus()
        {
            ApparentParent.Focus();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            return ApparentParent.GetAttributeValue(element, name);
        }

        /// <summary>
        /// Returns no lineage and reports SearchAll as the refine mode, whereas cells report
        /// SearchHierarchy.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchAll;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            capabilities = new[]
            {
                WpfCapabilities.wpfCapability.Name
            };
            preferredCap = null;
            role = Role.Table;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            return ApparentParent.InvokeAction(element, name, args);
        }

        /// <summary>
        /// Only writes whose element carries a cell flavor element are intercepted, and only for
        /// text and selected, matched ignoring case. A null element or any other name goes to the
        /// apparent parent. A null text value is written as an empty string. The value for selected
        /// is never read, so any value selects the cell.
        /// </summary>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            var cellFlavorElement = element?.FlavorElement as WpfGcSpreadGridCellFlavorElement;
            if (cellFlavorElement != null)
            {
                if (string.Equals(name, "text", StringComparison.OrdinalIgnoreCase))
                {
                    var rowIndex = cellFlavorElement.RowIndex;
                    var columnIndex = cellFlavorElement.ColumnIndex;
                    var textValue = value?.ToString() ?? string.Empty;
                    SetCellText(rowIndex, columnIndex, textValue);
                    return;
                }

                if (string.Equals(name, "selected", StringComparison.OrdinalIgnoreCase))
                {
                    SelectCell(cellFlavorElement.RowIndex, cellFlavorElement.ColumnIndex);
                    return;
                }
            }

            ApparentParent.SetAttributeValue(element, name, value);
        }

        /// <summary>
        /// The remote count may come back as int or long. A long is narrowed to int, and null or
        /// any other type gives 0.
        /// </summary>
        public int GetColumnCount()
        {
            var result = WpfRemoteObject.Get("ColumnCount");
            if (result is int intResult)
            {
                return intResult;
            }

            if (result is long longResult)
            {
                return (int)longResult;
            }

            return 0;
        }

        public int GetRowCount()
        {
            var result = WpfRemoteObject.Get("RowCount");
            if (result is int intResult)
            {
                return intResult;
            }

            if (result is long longResult)
            {
                return (int)longResult;
            }

            return 0;
        }

        /// <summary>
        /// Two result shapes are accepted. For a dictionary, each of X, Y, Width and Height whose
        /// value is null or does not parse as an int becomes 0. For a string such as "10,20,64,18",
        /// all four parts must parse, giving Rectangle(10, 20, 64, 18); three parts or one bad part
        /// falls through. Anything else yields an empty rectangle at 0,0 with size 0.
        /// </summary>
        public Rectangle GetCellRectangle(int rowIndex, int columnIndex)
        {
            var result = WpfRemoteObject.Invoke(GetCellDisplayBoundsMethodName, rowIndex, columnIndex, SpreadArea.Cells);
            if (result != null)
            {
                if (result is Dictionary<object, object> dictionary)
                {
                    int.TryParse(dictionary.TryGet("X")?.ToString(), out var x);
                    int.TryParse(dictionary.TryGet("Y")?.ToString(), out var y);
                    int.TryParse(dictionary.TryGet("Width")?.ToString(), out var width);
                    int.TryParse(dictionary.TryGet("Height")?.ToString(), out var height);
                    return new Rectangle(x, y, width, height);
                }

                if (result is string stringResult)
                {
                    // "x,y,width,height"
                    var parts = stringResult.Split(',');
                    if (parts.Length == 4
                        && int.TryParse(parts[0], out var x)
                        && int.TryParse(parts[1], out var y)
                        && int.TryParse(parts[2], out var width)
                        && int.TryParse(parts[3], out var height))
                    {
                        return new Rectangle(x, y, width, height);
                    }
                }
            }

            return new Rectangle();
        }

        /// <summary>
        /// A null result becomes an empty string, and anything else is turned into text with
        /// ToString.
        /// </summary>
        public string GetCellText(int rowIndex, int columnIndex)
        {
            var result = WpfRemoteObject.Invoke("GetCellText", rowIndex, columnIndex);
            return result != null ? result.ToString() : string.Empty;
        }

        public object GetCellValue(int rowIndex, int columnIndex)
        {
            return WpfRemoteObject.Invoke("GetCellValue", rowIndex, columnIndex);
        }

        /// <summary>
        /// Counts as success unless the remote call returns the boolean false, so a null or
        /// non-boolean result gives true.
        /// </summary>
        public bool SelectCell(int rowIndex, int columnIndex)
        {
            var result = WpfRemoteObject.Invoke(SelectCellMethodName, rowIndex, columnIndex);
            return !(result is bool boolValue) || boolValue;
        }

        public void SetCellText(int rowIndex, int columnIndex, string value)
        {
            WpfRemoteObject.Invoke(SetCellTextMethodName, rowIndex, columnIndex, value);
        }

        /// <summary>
        /// A null result counts as not in view; any other result is unboxed as a bool.
        /// </summary>
        public bool IsCellInView(int rowIndex, int columnIndex)
        {
            var result = WpfRemoteObject.Invoke(IsCellInViewMethodName, rowIndex, columnIndex);
            return result != null && (bool)result;
        }

        /// <summary>
        /// Identifies the grid by the window handle of its remote object plus a fixed kind string.
        /// Cell tokens use their own kind string and add column and row.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[]
            {
                WpfRemoteObject.Remote.Handle.Value,
                "GcSpreadGrid"
            };
        }
    }
}
