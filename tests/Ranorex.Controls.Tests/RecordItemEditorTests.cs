/*
 * Checks the combo boxes that the editor factory creates for recording cells, with the variable
 * store supplied through a delegate. A bound cell shows "$UserName" instead of its value. A plain
 * cell lists the given choices as a drop-down list with the current value selected. The custom box
 * can select a variable from the store.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The in-place editors that the recorder's action table opens on a recording's cells.
    /// </summary>
    public class RecordItemEditorTests
    {
        [Fact]
        public void ValueCellsOfferTheRecordingsVariablesAndShowTheBoundOne()
        {
            var table = new RecordTable("Login", new List<RecordItem>());
            table.VariableStore.AddVariable("UserName", "bob");
            var factory = new RecordItemEditorControlFactory(() => table.VariableStore);
            var bounds = new Rectangle(10, 20, 150, 21);

            using (var bound = (VarComboBox)factory.CreateEditComboBox("alice", "UserName", bounds))
            using (var plain = (VarComboBox)factory.CreateEditComboBox("Click", null, bounds, new[] { "Click", "DoubleClick" }, false, true))
            using (var custom = (ComboBoxExt)factory.CreateCustomEditComboBox("{Return}", null, bounds, true, null, null))
            {
                Assert.Equal("$UserName", bound.Text);
                Assert.Equal(bounds, bound.Bounds);
                Assert.Equal(2, plain.Items.Count);
                Assert.Equal("Click", plain.SelectedItem);
                Assert.Equal(ComboBoxStyle.DropDownList, plain.DropDownStyle);
                Assert.Equal("{Return}", custom.ComboBox.Text);
                Assert.True(custom.ComboBox.SelectVariable("UserName"));
            }
        }
    }
}
