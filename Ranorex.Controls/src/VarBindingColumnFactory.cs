/*
 * Supplies two grid columns for variable bindings: a fixed text column for the data source and a
 * combo column for variables. The row name is the first cell's text, the value is always empty and
 * the mask is always the text False.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    internal sealed class VarBindingColumnFactory : IColumnFactory
    {
        // Column indexes
        private const int DataColumn = 0;

        // IColumnFactory members
        public IList<DataGridViewColumn> Create()
        {
            var columns = new List<DataGridViewColumn>();
            // This column is a plain text column rather than the extended one the other factories
            // use.
            var dataColumn = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Name = Localization.DataSourceColumnHeader,
                // Set to none otherwise the datagridview will show an up/down arrow next to the column header
                SortMode = DataGridViewColumnSortMode.NotSortable,
            };
            var variableColumn = new CheckComboColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Name = Localization.VariableColumnHeader,
            };
            columns.Add(dataColumn);
            columns.Add(variableColumn);

            return columns;
        }

        public string GetName(IList<CellValue> cellValues)
        {
            // There is no fallback here; an empty data cell gives an empty name.
            return cellValues[DataColumn].Value;
        }

        public string GetValue(IList<CellValue> cellValues)
        {
            // Rows of this kind carry no value, so every row reports an empty string.
            return string.Empty;
        }

        public string GetMask(IList<CellValue> cellValues)
        {
            // Variable bindings are never masked.
            return "False";
        }
    }
}
