/*
 * A list view row whose string form is its visible text.
 */
using System.Windows.Forms;

namespace Ranorex.Controls
{
    internal class DataSourceItem : ListViewItem
    {
        /// <summary>
        /// Callers that format items with ToString see the row text.
        /// </summary>
        public override string ToString()
        {
            return this.Text;
        }
    }
}
