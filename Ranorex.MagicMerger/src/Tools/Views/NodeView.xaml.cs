using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    ///   Interaction logic for NodeView.xaml
    /// </summary>
    public partial class NodeView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeView"/> class.
        /// </summary>
        public NodeView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }

        #endregion
    }
}
