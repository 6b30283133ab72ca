using System.Windows.Controls;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Controls
{
	/// <summary>
	/// Edits a mobile endpoint; its model is a <see cref="MobileEndpointEditDetailsViewModel"/>.
	/// </summary>
	internal class MobileEndpointEditDetailsView : UserControl, IEndpointEditDetailsControl
	{
	}
}
