using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Ranorex.Common.Types;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Controls
{
	/// <summary>
	/// The step of the add-endpoint wizard that finds or names a mobile device; its model is an
	/// <see cref="AddMobileEndpointViewModel"/>.
	/// </summary>
	internal class AddMobileEndpoint : UserControl, IAddEndpointControl
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public RemotePlugin Plugin { get; set; }

		public Opt<IEndpointInfo> Info => ((AddMobileEndpointViewModel)DataContext).EndpointInfo;

		public int NumberOfSteps => 1;

		public Task AfterEndpointAdded(IEndpointInfo info, Action<Exception> onError)
		{
			return Task.CompletedTask;
		}
	}
}
