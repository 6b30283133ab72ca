using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    ///   Interaction logic for ConflictView.xaml
    /// </summary>
    public partial class ConflictView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictView"/> class.
        /// </summary>
        public ConflictView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }

        #endregion
    }
}
