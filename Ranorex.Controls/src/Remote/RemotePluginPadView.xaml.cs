/*
 * Hosts the remote plugin pad and sends its view model back to the home page whenever the view is
 * loaded or unloaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// Interaction logic for RemotePluginPadView.xaml
    /// </summary>
    public partial class RemotePluginPadView : UserControl
    {
        public RemotePluginPadView()
        {
            InitializeComponent();
            Loaded += RemotePluginPadView_Loaded;
            Unloaded += RemotePluginPadView_Loaded;
        }

        /// <summary>
        /// Attached to both Loaded and Unloaded. Nothing happens if DataContext is not a
        /// RemotePluginPadViewModel.
        /// </summary>
        void RemotePluginPadView_Loaded(object sender, RoutedEventArgs e)
        {
            ((this.DataContext as RemotePluginPadViewModel))?.CommandNavigateToHome.Execute(null);
        }
    }
}
