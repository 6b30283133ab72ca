/*
 * Builds a recording's variable store with one variable and checks how the combo box mixes text
 * items with variable entries. The test inserts one text item before the variable entries. It
 * selects the variable with a lower-case name, and the variable is then shown with a leading
 * dollar sign. SelectVariable must return false for a name that is not in the store.
 */
using System.Collections.Generic;
using Ranorex.Core.Recorder;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The variable combo box of the recorder's and RxPath editor's value cells over a recording's variables.
    /// </summary>
    public class VarComboBoxTests
    {
        [Fact]
        public void OffersTheRecordingsVariablesBesideTheTextValues()
        {
            var table = new RecordTable("Login", new List<RecordItem>());
            table.VariableStore.AddVariable("UserName", "bob");
            using (var combo = new VarComboBox(table.VariableStore))
            {
                combo.Items.Insert(0, "alice");

                Assert.Equal(1, combo.TextItemCount);
                Assert.False(combo.IsFakeItem(0));
                // The last item is a fake entry, not a text value, so TextItemCount counts only
                // the inserted text.
                Assert.True(combo.IsFakeItem(combo.Items.Count - 1));
                Assert.True(combo.SelectVariable("username"));
                Assert.Equal("UserName", combo.GetSelectedVariableName().ToString());
                Assert.Equal("$UserName", combo.Text);
                Assert.False(combo.SelectVariable("Password"));
            }
        }
    }
}
