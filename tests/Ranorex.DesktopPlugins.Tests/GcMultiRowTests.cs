/*
 * Drives GcMultiRow cell automation against a plain Windows Forms control that holds rows of
 * cells. One test selects a check box cell through the Windows Forms flavor element. GridProxy
 * runs each delegate the element sends directly against the grid, and the cell's Value flips on
 * each select. The other test hit-tests a point through the core flavor element. There
 * GridApplication routes each remote call to GcMultiRowUtils.InvokeMethodInternal in this process
 * and records the method names. The test then checks the cell attributes returned and the order of
 * the calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Libs.WinForms;
using Ranorex.Plugin;
using Ranorex.Plugin.CustomControls.Mescius.GcMultiRow;
using Ranorex.Plugin.WinForms.Core;
using Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.GcMultiRow;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class GcMultiRowTests
    {
        /// <summary>
        /// The cell classes only carry a bounds rectangle and a value. The name and full name of
        /// the class are what a found cell reports as celltypename and celltypefullname.
        /// </summary>
        public class TextBoxCell
        {
            public Rectangle Rectangle { get; set; }
            public object Value { get; set; }
        }

        public class CheckBoxCell
        {
            public Rectangle Rectangle { get; set; }
            public object Value { get; set; }
        }

        /// <summary>
        /// A cell's position in Cells is its column index. The second cell added is column 1.
        /// </summary>
        public class Row
        {
            public Rectangle Rectangle { get; set; }
            public List<object> Cells { get; } = new List<object>();
        }

        /// <summary>
        /// RowCount is derived from Rows, so it always matches the list.
        /// </summary>
        class Grid : System.Windows.Forms.Control
        {
            public List<Row> Rows { get; } = new List<Row>();
            public int RowCount { get { return Rows.Count; } }
        }

        // the application's side of the channel: the automation object hands a GcMultiRow call to the grid's dispatch
        class GridApplication : IWinFormsAutomation
        {
            readonly Grid grid;
            /// <summary>
            /// Method names in call order, checked by the hit-test test.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public GridApplication(Grid grid) { this.grid = grid; }

            /// <summary>
            /// Reports the test assembly's own location. The flavor element then passes that path
            /// into InvokeRemotely, where it goes unused.
            /// </summary>
            public Task<Res<WinFormsResultInfo<string>, WinFormsError>> GetControlAssembly(IntPtr handle)
            {
                return Task.FromResult(WinFormsResult.From(grid.GetType().Assembly.Location));
            }

            /// <summary>
            /// Ignores handle, assembly path and timeout, and runs the dispatch synchronously on
            /// the calling thread. The result comes back as an already completed task.
            /// </summary>
            public Task<Res<WinFormsResultInfo<object>, WinFormsError>> InvokeRemotely(IntPtr handle, string assemblyPath, string fullTypeName, string methodName, object inputData, int timeout)
            {
                Calls.Add(methodName);
                return Task.FromResult(WinFormsResult.From(GcMultiRowUtils.InvokeMethodInternal(grid, fullTypeName, methodName, inputData)));
            }

            public Task<bool> Ping() { return Task.FromResult(true); }
            /// <summary>
            /// Members the tests do not use throw NotSupportedException, so reaching any of them
            /// fails the test with that exception.
            /// </summary>
            public Task<Res<WinFormsResultInfo<string>, WinFormsError>> GetClassName(IntPtr handle) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<string>, WinFormsError>> GetComponentName(IntPtr handle) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<IEnumerable<string>>, WinFormsError>> GetControlTypeNameLineage(IntPtr handle) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, string propertyName) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetValue(IntPtr handle, BindingFlags bindingAttr, string propertyName, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<object>, WinFormsError>> InvokeMethod(IntPtr handle, BindingFlags bindingAttr, WinFormsMethodInfo methodInfo, int timeout) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> SetValue(IntPtr handle, BindingFlags bindingAttr, WinFormsArgumentInfo argumentInfo) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> EnsureVisible(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<Rectangle>, WinFormsError>> GetElementRectangle(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<bool>, WinFormsError>> IsVisible(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<bool>, WinFormsError>> HasFocus(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<bool>, WinFormsError>> SetFocus(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<bool>, WinFormsError>> IsSelected(IntPtr handle, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<bool>, WinFormsError>> Select(IntPtr handle, IndexStore store, bool select) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<object>, WinFormsError>> GetSpecialValue(IntPtr handle, string propertyName, WinFormsArgumentInfo argumentInfo, IndexStore store) { throw new NotSupportedException(); }
            public Task<Res<WinFormsResultInfo<Unit>, WinFormsError>> SetSpecialValue(IntPtr handle, WinFormsArgumentInfo argumentInfo, IndexStore store) { throw new NotSupportedException(); }
        }

        // the application's side of the Windows Forms plug-in's channel: the delegate runs at the grid
        class GridProxy : IControlProxy
        {
            readonly Grid grid;

            public GridProxy(Grid grid) { this.grid = grid; }

            /// <summary>
            /// Calls the delegate at once on the caller's thread, with the grid and the input data
            /// as its two arguments.
            /// </summary>
            public InvokeResult InvokeRemotely(Delegate deleg, object inputData, int timeout) { return new InvokeResult(deleg.DynamicInvoke(grid, inputData), false); }

            /// <summary>
            /// Handlers are accepted and dropped, so no handle-change event is ever raised.
            /// </summary>
            public event IControlProxy.HandleChangedHandler HandleChanged { add { } remove { } }
            public string GetClassName() { throw new NotSupportedException(); }
            public string GetComponentName() { throw new NotSupportedException(); }
            /// <summary>
            /// Reading grid.Handle creates the control's window handle if it does not exist yet.
            /// </summary>
            public SerializableIntPtr SerializableHandle { get { return grid.Handle; } }
            public string ControlTypeName { get { return grid.GetType().FullName; } }
            public InvokeResult GetValue(BindingFlags bindingAttr, string propertyName) { throw new NotSupportedException(); }
            public InvokeResult SetValue(BindingFlags bindingAttr, string propertyName, object value) { throw new NotSupportedException(); }
            public InvokeResult InvokeMethod(BindingFlags bindingAttr, string name, object[] args, int timeout) { throw new NotSupportedException(); }
            public string[] GetAssemblyNamesAndPaths() { return new string[0]; }
            public string[] GetRecentFailInfos() { return new string[0]; }
            public void AddAssemblyLookup(string assemblyName, string assemblyPath) { }
        }

        [Fact]
        public void SelectingACheckBoxCellTicksItOrClearsIt()
        {
            var grid = new Grid();
            var row = new Row();
            // The check box starts ticked, so the first select has to clear it.
            var checkBox = new CheckBoxCell { Value = true };
            row.Cells.Add(new TextBoxCell { Value = "Apple" });
            row.Cells.Add(checkBox);
            grid.Rows.Add(row);

            try
            {
                // The flavor check stays off only until the using block disposes the returned
                // object.
                using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
                {
                    // Addresses the check box at row 0, column 1 of the data scope, named by its
                    // cell type's short and full names.
                    var cell = new WinFormsGcMultiRowCellItemFlavorElement(new WinFormsFlavorElement(grid.Handle, new GridProxy(grid)),
                        "data", 0, 1, -1, -1, "CheckBoxCell", typeof(CheckBoxCell).FullName, null, null);

                    // Two selects in a row go true to false, then back to true, so select toggles
                    // rather than only setting.
                    cell.InvokeAction(null, "select", null);
                    Assert.Equal(false, checkBox.Value);

                    cell.InvokeAction(null, "select", null);
                    Assert.Equal(true, checkBox.Value);
                }
            }
            finally
            {
                // Disposing in finally releases the window handle that the element's construction
                // made the grid create.
                grid.Dispose();
            }
        }

        [Fact]
        public void ACellFoundUnderThePointCarriesItsCellType()
        {
            // Layout: the row spans y 0 to 20. The text box cell covers x 0 to 100 and the check
            // box cell covers x 100 to 200.
            var grid = new Grid { Size = new Size(200, 100) };
            var row = new Row { Rectangle = new Rectangle(0, 0, 200, 20) };
            row.Cells.Add(new TextBoxCell { Rectangle = new Rectangle(0, 0, 100, 20), Value = "Apple" });
            row.Cells.Add(new CheckBoxCell { Rectangle = new Rectangle(100, 0, 100, 20), Value = true });
            grid.Rows.Add(row);
            var application = new GridApplication(grid);

            try
            {
                LinkedList<FlavorElement> lineage;
                FindRefineMode refineMode;
                using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
                {
                    // The core element talks to the grid only through the application object, so
                    // every grid query shows up in application.Calls.
                    var gridElement = new WinFormsCoreGcMultiRowItemFlavorElement(new WinFormsCoreFlavorElement(new Win32FlavorElement(grid.Handle), application));
                    // a point over the check box of the first row
                    lineage = gridElement.GetChildLineageFromPoint(grid.PointToScreen(new Point(150, 10)), out refineMode);
                }

                // The first lineage entry is the cell that was hit.
                var cell = lineage.First.Value;
                Assert.Equal("data", cell.GetAttributeValue(null, "scope"));
                Assert.Equal(0, cell.GetAttributeValue(null, "rowindex"));
                Assert.Equal(1, cell.GetAttributeValue(null, "columnindex"));
                Assert.Equal("CheckBoxCell", cell.GetAttributeValue(null, "celltypename"));
                Assert.Equal(typeof(CheckBoxCell).FullName, cell.GetAttributeValue(null, "celltypefullname"));
                // Two remote calls, in this order: first the hit test finds the cell, then a
                // second call fetches its type names.
                Assert.Equal(new[] { "HitTestCell", "GetCellTypeInfo" }, application.Calls);
            }
            finally
            {
                grid.Dispose();
            }
        }
    }
}
