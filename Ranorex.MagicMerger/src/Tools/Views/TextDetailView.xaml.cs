using System.Windows.Controls;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for TextDetailView.xaml
    /// </summary>
    public partial class TextDetailView : UserControl
    {
        /// <summary>
        /// The code-behind only loads the XAML, and the view declares no content.
        /// </summary>
        public TextDetailView()
        {
            InitializeComponent();
        }
    }
}
