using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    ///   Interaction logic for ParentView.xaml
    /// </summary>
    public partial class ParentView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentView"/> class.
        /// </summary>
        public ParentView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }

        #endregion
    }
}
