using System.Windows.Controls;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Controls
{
	/// <summary>
	/// Shows a mobile endpoint; its model is a <see cref="MobileEndpointDetailsViewModel"/>.
	/// </summary>
	internal class MobileEndpointDetailsView : UserControl, IEndpointDetailsControl
	{
	}
}
