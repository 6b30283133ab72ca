using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// TreeView control with NF ("no flicker") functionality: painting is double buffered.
    /// </summary>
    internal class TreeViewNF : TreeView
    {
        /// <summary>
        /// Instantiates a new TreeViewNF.
        /// </summary>
        public TreeViewNF()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = true;
        }
    }
}
