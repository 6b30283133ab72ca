using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    ///   Interaction logic for StructuredDiffPartView.xaml
    /// </summary>
    public partial class StructuredDiffPartView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuredDiffPartView"/> class.
        /// </summary>
        public StructuredDiffPartView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }

        #endregion
    }
}
