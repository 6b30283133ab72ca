using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// A data grid whose cells are edited over several lines.
    /// </summary>
    public class DataGridViewMultiLineEdit : DataGridViewEx
    {
        /// <summary>
        /// Gets whether a cell or a column header is being edited.
        /// </summary>
        public bool IsInEditMode { get; protected set; }

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit(e);
            IsInEditMode = !e.Cancel;
        }

        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            IsInEditMode = false;
            base.OnCellEndEdit(e);
        }
    }
}
