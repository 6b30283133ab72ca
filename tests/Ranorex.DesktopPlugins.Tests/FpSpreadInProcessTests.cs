/*
 * Checks that the in-process dispatch of a spread control's SetCellValue call writes into the
 * control's ActiveSheet. It accepts the call's arguments either as a dictionary keyed by argument
 * name or as a SetCellValueMethodArgs object.
 */
using System.Collections.Generic;
using Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius.FpSpread;
using Ranorex.Plugin.WinForms.Mescius;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class FpSpreadInProcessTests
    {
        /// <summary>
        /// Records each write as one string of method, row, column and value, so the assertion
        /// shows which sheet method ran and with what.
        /// </summary>
        class Sheet
        {
            public readonly List<string> Writes = new List<string>();

            public void SetText(int row, int column, string value) { Writes.Add("text " + row + " " + column + " " + value); }

            public void SetValue(int row, int column, object value) { Writes.Add("value " + row + " " + column + " " + value); }
        }

        class Spread : System.Windows.Forms.Control
        {
            public Sheet ActiveSheet { get; } = new Sheet();
        }

        [Fact]
        public void CellTextAndValueAreWrittenToTheActiveSheet()
        {
            // what the plug-in runs in the application for the grid's remote SetCellValue call
            var spread = new Spread();
            var asDictionary = new Dictionary<object, object> { { "Scope", ScopeType.Data }, { "RowIndex", 2 }, { "ColumnIndex", 1 }, { "Name", "text" }, { "Value", 5 } };

            FpSpreadUtils.InvokeMethodInternal(spread, typeof(Spread).FullName, "SetCellValue", asDictionary);
            FpSpreadUtils.InvokeMethodInternal(spread, typeof(Spread).FullName, "SetCellValue", new SetCellValueMethodArgs(ScopeType.Data, 0, 3, "value", true));

            // The expected strings show the Name argument choosing the method. "text" goes to
            // SetText and "value" to SetValue, with row and column passed in that order.
            Assert.Equal(new[] { "text 2 1 5", "value 0 3 True" }, spread.ActiveSheet.Writes);
        }
    }
}
