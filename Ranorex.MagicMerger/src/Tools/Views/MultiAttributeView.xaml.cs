using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    ///   Interaction logic for MultiAttributeView.xaml
    /// </summary>
    public partial class MultiAttributeView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiAttributeView"/> class.
        /// </summary>
        public MultiAttributeView()
        {
            // Only loads the markup; this view has no behaviour of its own in code.
            InitializeComponent();
        }

        #endregion
    }
}
