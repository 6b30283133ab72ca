using System.Windows.Controls;

namespace Ranorex.Plugin.Controls {
	using Ranorex.Core.Remote;

	/// <summary>
	/// Interaction logic for EndpointDetailsView.xaml
	/// </summary>
	public partial class EndpointDetailsView : UserControl, IEndpointDetailsControl {

		public EndpointDetailsView() {
			InitializeComponent();
		}
	}
}
