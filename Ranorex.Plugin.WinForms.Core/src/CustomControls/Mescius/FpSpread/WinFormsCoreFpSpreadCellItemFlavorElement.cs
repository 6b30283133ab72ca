/*
 * Represents one cell of a FarPoint spread view as a UI element whose data lives in the control's
 * process. Each remote cell operation follows the same two steps on Wfe's proxy. First it calls
 * GetControlAssembly for the control's handle. Then it calls InvokeRemotely for a named method on
 * the spread view type, passing the cell's scope type, parent index and index. Validity,
 * visibility, focus and enabled state come straight from Wfe, while bounds, text and checkbox
 * state are fetched remotely on every access, with nothing cached. Reads turn failures into empty
 * values; writing a cell value lets them propagate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Text;
using Ranorex.Plugin.WinForms.Mescius;

namespace Ranorex.Plugin.CustomControls.Mescius.FpSpread
{
    public class WinFormsCoreFpSpreadCellItemFlavorElement : FlavorElement
    {
        /// <summary>
        /// Scope type, parent index and index are what the remote calls use to locate the cell; row
        /// and column index are only reported as attributes and runtime tokens.
        /// </summary>
        private ScopeType _scopeType;
        private int _parentIndex;
        private int _index;
        private int _rowIndex;
        private int _columnIndex;
        /// <summary>
        /// Only its TypeName is read here, to decide whether "select" also toggles a checkbox.
        /// </summary>
        private CellTypeInfo _cellTypeInfo;

        /// <summary>
        /// Timeout passed to every InvokeRemotely call in this class.
        /// </summary>
        private const int DefaultTimeout = 2000;
        private const string SpreadViewTypeName = "FarPoint.Win.Spread.SpreadView";

        [CLSCompliant(false)]
        public WinFormsCoreFlavorElement Wfe { get; }
        public override Boolean Valid { get { return Wfe.Valid; } }

        /// <summary>
        /// Fetched remotely on each read; Rectangle.Empty when the call fails or returns something
        /// GetRectangle cannot parse.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get { return GetRectangle(); }
        }

        /// <summary>
        /// Fixed at true, so the rectangle from GetRectangle is flagged as a client rectangle
        /// rather than screen coordinates.
        /// </summary>
        public override Boolean IsClientRectangle
        {
            get { return true; }
        }

        public override Boolean Visible { get { return Wfe.Visible; } }

        private Boolean IsCellCheckbox
        {
            get
            {
                // Matches by suffix and ignores case, so any type name ending in CheckBoxCellType
                // counts, with or without a namespace.
                return _cellTypeInfo.TypeName.EndsWith("CheckBoxCellType", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public override Boolean HasFocus { get { return Wfe.HasFocus; } }
        public override Boolean Enabled { get { return Wfe.Enabled; } }

        public override Boolean EnsureVisible() { return Wfe.EnsureVisible(); }

        public override void Focus()
        {
            Wfe.Focus();
        }

        public override Object GetAttributeValue(Element element, String name)
        {
            // Names are compared exactly, case included, unlike SetAttributeValue. Any other name
            // yields null. Only "text" causes a remote read; the index attributes come from
            // fields.
            switch (name)
            {
                case "columnindex":
                    return _columnIndex;
                case "rowindex":
                    return _rowIndex;
                case "text":
                    return GetCellValue();
                case "isheader":
                    return false;
            }

            return null;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // A cell has no children, so hit testing stops at this element.
            refineMode = FindRefineMode.Desist;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            // No capabilities are exposed, only the Cell role.
            capabilities = new string[0];
            preferredCap = null;

            role = Role.Cell;
        }

        /// <summary>
        /// "select" activates the cell. For checkbox cells it then writes the negated current value
        /// back, toggling the box. The value is read as the cell's text: any text but "True", such
        /// as the empty string of a failed read, counts as unchecked. Other action names do nothing.
        /// </summary>
        public override Object InvokeAction(Element element, String name, Object[] args)
        {
            if (name == "select")
            {
                SelectCell();
                if (IsCellCheckbox)
                {
                    var cellValue = GetCellValue();
                    SetCellValue("value", !String.Equals(Convert.ToString(cellValue), Boolean.TrueString, StringComparison.OrdinalIgnoreCase));
                }
            }
            return null;
        }

        public override void SetAttributeValue(Element element, String name, Object value)
        {
            // "text" and "value" are forwarded remotely under the name exactly as passed.
            // "selected" selects the cell whatever the value is, and other names are ignored.
            // Exceptions from SetCellValue are not caught here.
            if (name.Equals("text", StringComparison.InvariantCultureIgnoreCase) ||
                name.Equals("value", StringComparison.InvariantCultureIgnoreCase))
            {
                SetCellValue(name, value);
            }
            else if (name.Equals("selected", StringComparison.InvariantCultureIgnoreCase))
            {
                SelectCell();
            }
        }

        protected override Object[] GetRuntimeTokenValues()
        {
            // The cell is identified by the control's window handle, a fixed tag, then column and
            // row index.
            return new Object[] { Wfe.Handle, "FpSpreadCellItem", _columnIndex, _rowIndex };
        }

        private Object GetCellValue()
        {
            try
            {
                // The assembly lookup comes first because its result is the second argument of
                // InvokeRemotely.
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), null);
                return WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    Wfe.Proxy
                    .InvokeRemotely(Wfe.Handle, processId, SpreadViewTypeName, "GetCellValue", new MethodArgs(_scopeType, _parentIndex, _index), DefaultTimeout),
                    null);
            }
            catch (Exception ex)
            {
                // Any failure is logged and becomes an empty string, which InvokeAction reads as
                // an unchecked box.
                logger.Warn(ex, "Failed to get cell value remotely.");
                return string.Empty;
            }
        }

        private Rectangle GetRectangle()
        {
            try
            {
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), null);
                var cellRectangleObj = WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    Wfe.Proxy
                    .InvokeRemotely(Wfe.Handle, processId, SpreadViewTypeName, "GetCellRectangle", 
                        new GetCellRectangleMethodArgs(_scopeType, _parentIndex, _index, 0, 0), DefaultTimeout),
                    null);
                // The remote side may return a Rectangle or text of four comma-separated integers;
                // "10,20,80,16" becomes x 10, y 20, width 80, height 16. A wrong part count or a
                // non-integer part falls through to Rectangle.Empty.
                switch (cellRectangleObj)
                {
                    case Rectangle rect:
                        return rect;
                    case string serializedRect:
                        var parts = serializedRect.Split(',');
                        if (parts.Length == 4 &&
                            Int32.TryParse(parts[0], out var x) &&
                            Int32.TryParse(parts[1], out var y) &&
                            Int32.TryParse(parts[2], out var w) &&
                            Int32.TryParse(parts[3], out var h))
                        {
                            return new Rectangle(x, y, w, h);
                        }
                        break;
                }
                return Rectangle.Empty;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to get cell rectangle remotely.");
                return Rectangle.Empty;
            }
        }

        private void SetCellValue(String name, Object value)
        {
            // There is no try/catch here, so a failed assembly lookup or remote call reaches the
            // caller, and SetAttributeValue and InvokeAction can throw.
            var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), null);
            WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                Wfe.Proxy
                .InvokeRemotely(Wfe.Handle, processId, SpreadViewTypeName, "SetCellValue", 
                    new SetCellValueMethodArgs(_scopeType, _parentIndex, _index, name, value), DefaultTimeout),
                null);
        }

        private void SelectCell()
        {
            try
            {
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(Wfe.Proxy.GetControlAssembly(Wfe.Handle), null);
                WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    Wfe.Proxy
                    .InvokeRemotely(Wfe.Handle, processId, SpreadViewTypeName, "SetActiveCell", 
                        new MethodArgs(_scopeType, _parentIndex, _index), DefaultTimeout),
                    null);
            }
            catch (Exception)
            {
                // Only a warning is logged, without the exception, and execution continues;
                // InvokeAction still goes on to toggle a checkbox after a failed select.
                logger.Warn("Failed to select cell remotely.");
            }
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
