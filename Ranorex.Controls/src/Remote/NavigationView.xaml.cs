using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// Interaction logic for NavigationView.xaml
    /// </summary>
    public partial class NavigationView : UserControl
    {
        public NavigationView()
        {
            InitializeComponent();

        }
    }
}
