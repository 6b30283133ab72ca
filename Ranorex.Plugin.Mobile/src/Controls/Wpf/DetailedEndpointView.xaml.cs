using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Mobile.Controls.Wpf
{
    /// <summary>
    /// Interaction logic for DetailedEndpointView.xaml
    /// </summary>
    public partial class DetailedEndpointView : UserControl
    {
		/// <summary>
		/// Only loads its XAML, which declares no content.
		/// </summary>
		public DetailedEndpointView() {
			InitializeComponent();
		}

    }
}
