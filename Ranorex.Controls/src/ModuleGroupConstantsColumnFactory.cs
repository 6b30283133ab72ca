/*
 * Supplies the grid columns for module group constants: a fill-width value column and a combo
 * column for variables. It reads a row's name and value from the same first cell and reports the
 * mask as the text False.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    internal sealed class ModuleGroupConstantsColumnFactory : IColumnFactory
    {
        // Default values
        private const string DefaultName = "NewConstantValue";

        // Column indexes
        private const int ValueColumn = 0;

        // IColumnFactory members
        public IList<DataGridViewColumn> Create()
        {
            var columns = new List<DataGridViewColumn>();
            var valueColumn = new DataGridTextBoxColumnEx();
            var variableColumn = new CheckComboColumn();

            valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            valueColumn.Name = Localization.ValueColumnHeader;
            variableColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            variableColumn.Name = Localization.VariableColumnHeader;
            columns.Add(valueColumn);
            columns.Add(variableColumn);

            return columns;
        }

        public string GetName(IList<CellValue> cellValues)
        {
            // A null or empty first cell gives the default name, so a new row always has a name.
            var name = cellValues[ValueColumn].Value;
            return !string.IsNullOrEmpty(name) ? name : DefaultName;
        }

        public string GetValue(IList<CellValue> cellValues)
        {
            // Returns the same cell GetName reads, but without the fallback to a default.
            return cellValues[ValueColumn].Value;
        }

        public string GetMask(IList<CellValue> cellValues)
        {
            // Constants are never masked.
            return "False";
        }
    }
}
