using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Partial view to replace StructuredDiffPart or StringPropertyDiff in GUI
    /// </summary>
    public partial class DiffPartView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiffPartView" /> class.
        /// </summary>
        public DiffPartView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }
    }
}
