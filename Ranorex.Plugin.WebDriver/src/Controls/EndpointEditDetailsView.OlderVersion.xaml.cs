/*
 * Code-behind for the endpoint edit view; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Ranorex.Plugin.Controls {
	using Ranorex.Core.Remote;

	/// <summary>
	/// Interaction logic for EndpointEditDetailsView.xaml
	/// </summary>
	public partial class EndpointEditDetailsView : UserControl, IEndpointEditDetailsControl {

		public EndpointEditDetailsView() {
			InitializeComponent();
		}
	}
}
