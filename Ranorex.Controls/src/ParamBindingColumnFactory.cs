/*
 * Supplies the grid columns for parameter bindings: a name, a value, a mask checkbox and a combo
 * column for variables. Reading a row, it takes the name, value and mask from the first three
 * cells by position. It falls back to a default name and a mask of False when those cells are
 * empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    internal sealed class ParamBindingColumnFactory : IColumnFactory
    {
        // Default values
        private const string DefaultName = "NewParameter";
        /// <summary>
        /// Used as the mask text when the mask cell is empty, so a row without a checkbox value
        /// counts as unmasked.
        /// </summary>
        private const string DefaultMaskvalue = "False";

        // Column indexes
        private const int NameColumn = 0;
        private const int ValueColumn = 1;
        /// <summary>
        /// Index of the mask cell; the three indexes must match the order in which Create adds the
        /// columns.
        /// </summary>
        private const int MaskColumn = 2;

        // IColumnFactory members
        public IList<DataGridViewColumn> Create()
        {
            var columns = new List<DataGridViewColumn>();
            var nameColumn = new DataGridTextBoxColumnEx();
            var valueColumn = new DataGridTextBoxColumnEx();
            // The mask column is a checkbox, so its cell text is expected to read as a boolean.
            var maskColumn = new DataGridViewCheckBoxColumn();
            var variableColumn = new CheckComboColumn();

            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.Name = Localization.ParameterColumnHeader;
            valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            valueColumn.Name = Localization.ValueColumnHeader;
            // The mask column is only as wide as its header, and the other columns share the rest
            // of the width.
            maskColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            maskColumn.Name = Localization.MaskColumnHeader;
            variableColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            variableColumn.Name = Localization.VariableColumnHeader;
            columns.Add(nameColumn);
            columns.Add(valueColumn);
            columns.Add(maskColumn);
            columns.Add(variableColumn);

            return columns;
        }

        public string GetName(IList<CellValue> cellValues)
        {
            var name = cellValues[NameColumn].Value;

            // A null or empty parameter name falls back to the default name.
            return !string.IsNullOrEmpty(name) ? name : DefaultName;
        }

        public string GetValue(IList<CellValue> cellValues)
        {
            return cellValues[ValueColumn].Value;
        }

        public string GetMask(IList<CellValue> cellValues)
        {
            // Reads the checkbox value as text; an empty cell gives the default of False.
            var maskValue = cellValues[MaskColumn].Value;

            return !string.IsNullOrEmpty(maskValue) ? maskValue : DefaultMaskvalue;
        }
    }
}
