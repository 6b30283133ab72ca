using System;
using System.Collections;
using System.Windows.Forms;

namespace Ranorex.Controls {
    /// <summary>
    /// Objects that are not menu items count as null and sort first. Texts compare ordinally, so
    /// case matters. Any exception makes the pair equal.
    /// </summary>
    internal class DataConnectorMenuItemComparer : IComparer {
        public int Compare(object x, object y) {
            ToolStripMenuItem itemX = x as ToolStripMenuItem;
            ToolStripMenuItem itemY = y as ToolStripMenuItem;

            // If both x and y are null, then they are equal.
            if (itemX == null && itemY == null)
                return 0;
            // If x is a ToolStripMenuItem, and y is null, then
            // x is greater.
            if (itemX != null && itemY == null)
                return 1;
            // If x is null, and y is a ToolStripMenuItem then
            // x is lesser.
            if (itemY != null && itemX == null)
                return -1;

            // Return the result of Comparing the text of x with
            // the text of y.
            try {
                return String.Compare(itemX.Text, itemY.Text, StringComparison.Ordinal);
            } catch {

                // squelch
            }
            return 0;
        }
    }
}
