/*
 * Supplies the grid columns for module group variables: a name, a default value and a combo column
 * for bound variables, all filling the width. Reading a row, the name comes from the first cell
 * and the value from the second. The mask is always the text False.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    internal sealed class ModuleGroupVariablesColumnFactory : IColumnFactory
    {
        // Default values
        private const string DefaultName = "NewGroupVariable";

        // Column indexes
        private const int NameColumn = 0;
        /// <summary>
        /// Index of the default-value cell; it must match the order in which Create adds the
        /// columns.
        /// </summary>
        private const int DefaultValueColumn = 1;

        // IColumnFactory members
        public IList<DataGridViewColumn> Create()
        {
            var columns = new List<DataGridViewColumn>();
            var nameColumn = new DataGridTextBoxColumnEx();
            // The default value uses its own text column, placed between the name and the variable
            // columns.
            var defaultValueColumn = new DataGridTextBoxColumnEx();
            var variableColumn = new CheckComboColumn();

            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.Name = Localization.ModuleGroupVariableColumnHeader;
            defaultValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            defaultValueColumn.Name = Localization.DefaultValueColumnHader;
            variableColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            variableColumn.Name = Localization.VariableColumnHeader;
            columns.Add(nameColumn);
            columns.Add(defaultValueColumn);
            columns.Add(variableColumn);

            return columns; 
        }

        public string GetName(IList<CellValue> cellValues)
        {
            // A null or empty name cell falls back to the default name, so an unnamed row still
            // gets one.
            var name = cellValues[NameColumn].Value;

            return !string.IsNullOrEmpty(name) ? name : DefaultName;
        }

        public string GetValue(IList<CellValue> cellValues)
        {
            // Returns the default value as typed, with no fallback when it is empty.
            return cellValues[DefaultValueColumn].Value;
        }

        public string GetMask(IList<CellValue> cellValues)
        {
            // Group variables are never masked.
            return "False";
        }
    }
}
