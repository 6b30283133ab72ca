/*
 * Checks that pressing Delete with a column header selected removes that column and raises
 * RxColumnRemoved with the removed column object.
 */
using System.Windows.Forms;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Form = System.Windows.Forms.Form;
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

    /// <summary>
    /// The data grid of the data sources with editable columns, shown in a window.
    /// </summary>
    public class RanorexDataGridTests
    {
        [Fact]
        public void DeletingAColumnReportsTheRemovedColumn()
        {
            using (var form = new Form())
            {
                var grid = new Grid { EditableColumns = true };
                form.Controls.Add(grid);
                form.Show();
                var first = grid.Add("First");
                grid.Add("Second");
                DataGridViewColumn removed = null;
                grid.RxColumnRemoved += (sender, e) => removed = e.Column;

                // Selecting a column by its Selected flag is only allowed in a column-selection
                // mode, so the mode must be set first.
                grid.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
                first.Selected = true;
                grid.Press(Keys.Delete);

                Assert.Same(first, removed);
                Assert.Equal("Second", grid.Columns[0].HeaderText);
            }
        }

        /// <summary>
        /// Subclass that exposes the protected column-adding and key-down members so the test can
        /// call them directly.
        /// </summary>
        sealed class Grid : RanorexDataGrid
        {
            public DataGridViewColumn Add(string name) => AddNewColumn(name);

            public void Press(Keys key) => OnKeyDown(new KeyEventArgs(key));
        }
    }
}
