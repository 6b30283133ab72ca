/*
 * Contract for creating DataGridView columns and deriving a name, value and mask string from a
 * list of cell values.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Controls
{
  internal interface IColumnFactory
  {
    IList<DataGridViewColumn> Create();

    string GetName(IList<CellValue> cellValues);

    string GetValue(IList<CellValue> cellValues);

    string GetMask(IList<CellValue> cellValues);
  }
}
