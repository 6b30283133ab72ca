/*
 * Wraps a WPF spread grid control as a table element, pairing a regular WPF element
 * (apparentParent) with a remote proxy to the control. General element state, attribute reads and
 * actions are delegated to apparentParent unchanged. The grid-specific helpers invoke named
 * members on the remote control through proxy and convert the untyped results, falling back to 0,
 * an empty rectangle, an empty string, true or false when the result is null or of another type.
 * Cell elements depend on these helpers for their rectangle, visibility, text and selection, and
 * route their attribute writes back through SetAttributeValue here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid
{
    internal class WpfGcSpreadGridFlavorElement : FlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        private readonly Win32FlavorElement containingElement;
        private readonly WpfFlavorElement apparentParent;
        private readonly WpfRemoteObject proxy;
        private bool isDead;

        /// <summary>
        /// Remote member names for selecting a cell and writing its text; the other remote calls
        /// below name their members inline.
        /// </summary>
        private const string SelectCellMethodName = "GcSpreadGridSelectCell";
        private const string SetCellTextMethodName = "GcSpreadGridSetCellText";

        /// <summary>
        /// proxy and containingElement must be non-null; apparentParent supplies all delegated
        /// state.
        /// </summary>
        public WpfGcSpreadGridFlavorElement(WpfRemoteObject proxy, Win32FlavorElement containingElement, WpfFlavorElement apparentParent)
            : base("wpf")
        {
            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }

            if (containingElement == null)
            {
                throw new ArgumentNullException(nameof(containingElement));
            }

            this.containingElement = containingElement;
            this.apparentParent = apparentParent;
            this.proxy = proxy;
        }

        public WpfRemoteObject Proxy => proxy;

        public Win32FlavorElement ContainingElement => containingElement;

        public bool IsDead => isDead;

        public Win32FlavorElement Win32FlavorElement => containingElement;

        /// <summary>
        /// Everything from here to InvokeAction mirrors apparentParent, so the grid reports the
        /// same validity, bounds, visibility and focus as the underlying WPF element.
        /// </summary>
        public override bool Valid => apparentParent.Valid;

        public override Rectangle ElementRectangle => apparentParent.ElementRectangle;

        public override bool IsClientRectangle => apparentParent.IsClientRectangle;

        public override bool Visible => apparentParent.Visible;

        public override bool HasFocus => apparentParent.HasFocus;

        public override bool Enabled => apparentParent.Enabled;

        public override bool EnsureVisible() => apparentParent.EnsureVisible();

        public override void Focus() => apparentParent.Focus();

        /// <summary>
        /// Grid attributes come from the WPF element; cell attributes are answered by the cell
        /// elements themselves.
        /// </summary>
        public override object GetAttributeValue(Element element, string name) => apparentParent.GetAttributeValue(element, name);

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchAll;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // Exposes the WPF capability and nativewindow, with the Table role.
            capabilities = new string[]
            {
                WpfCapabilities.wpfCapability.Name,
                "nativewindow",
            };

            preferredCap = null;

            role = Role.Table;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            return apparentParent.InvokeAction(element, name, args);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Only writes aimed at a cell are intercepted. "text" in any casing writes
            // value.ToString(), with null becoming an empty string; "selected" in any casing
            // selects the cell without looking at value, so setting it to false still selects.
            if (element?.FlavorElement is WpfGcSpreadGridCellFlavorElement cellElement)
            {
                if (string.Equals(name, "text", StringComparison.OrdinalIgnoreCase))
                {
                    this.SetCellText(cellElement.RowIndex, cellElement.ColumnIndex, value?.ToString() ?? string.Empty);
                    return;
                }

                if (string.Equals(name, "selected", StringComparison.OrdinalIgnoreCase))
                {
                    this.SelectCell(cellElement.RowIndex, cellElement.ColumnIndex);
                    return;
                }
            }

            // Grid attributes, and cell attributes other than text and selected, reach the WPF
            // element.
            apparentParent.SetAttributeValue(element, name, value);
        }

        public void SetDead()
        {
            isDead = true;
        }

        public int GetColumnCount()
        {
            // Any result that is not a boxed int, null included, yields 0.
            var count = proxy.Get("ColumnCount");
            if (count != null && count is int)
                return (int)count;
            return 0;
        }

        public int GetRowCount()
        {
            var count = proxy.Get("RowCount");
            if (count != null && count is int)
                return (int)count;
            return 0;
        }

        public Rectangle GetCellRectangle(int rowIndex, int columnIndex)
        {
            // The remote Rect holds doubles and each cast truncates toward zero, e.g. X 10.7,
            // Width 20.9 gives X 10, Width 20. Any result that is null or not a Rect yields an
            // empty rectangle at 0,0 with size 0.
            var rect = proxy.Invoke("GetCellDisplayBounds", rowIndex, columnIndex, SpreadArea.Cells);
            if (rect != null && rect is System.Windows.Rect)
            {
                var winRect = (System.Windows.Rect)rect;
                return new Rectangle(
                    (int)winRect.X,
                    (int)winRect.Y,
                    (int)winRect.Width,
                    (int)winRect.Height);
            }
            return new Rectangle();
        }

        public string GetCellText(int rowIndex, int columnIndex)
        {
            // A null result becomes an empty string; anything else is converted with ToString.
            var text = proxy.Invoke("GetCellText", rowIndex, columnIndex);
            if (text != null)
                return text.ToString();
            return string.Empty;
        }

        public object GetCellValue(int rowIndex, int columnIndex)
        {
            // The remote value is returned as is, with no conversion or fallback.
            return proxy.Invoke("GetCellValue", rowIndex, columnIndex);
        }

        public bool SelectCell(int rowIndex, int columnIndex)
        {
            // A boolean result is passed through; null or any non-boolean result counts as
            // success.
            var result = proxy.Invoke(SelectCellMethodName, rowIndex, columnIndex);
            if (result is bool succeeded)
                return succeeded;
            return true;
        }

        public void SetCellText(int rowIndex, int columnIndex, string value)
        {
            // The remote result is discarded, so the caller gets no signal whether the write took
            // effect.
            proxy.Invoke(SetCellTextMethodName, rowIndex, columnIndex, value);
        }

        public bool IsCellInView(int rowIndex, int columnIndex)
        {
            var result = proxy.Invoke("IsCellInView", rowIndex, columnIndex);
            // Null reads as not in view; a non-null result must be a boxed bool for the cast to
            // succeed.
            return (result != null && (bool)result);
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // Handle plus a kind string; cell tokens append column and row to the same handle.
            return new object[] {
                proxy.Remote.Handle.Value,
                "GcSpreadGrid", };
        }
    }
}
