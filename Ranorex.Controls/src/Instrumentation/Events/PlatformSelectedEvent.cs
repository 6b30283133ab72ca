/*
 * Pub/sub event whose payload carries a RemotePlatform given to the constructor; the property also
 * stays publicly settable afterwards.
 */
using Ranorex.Common.Prism;
using Ranorex.Core.Remoting;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Events
{
	internal sealed class PlatformSelectedEvent : PubSubEvent<PlatformSelectedEvent.PlatformSelectedEventArgs>
	{
		internal class PlatformSelectedEventArgs
		{
			public RemotePlatform Platform { get; set; }

			public PlatformSelectedEventArgs(RemotePlatform platform)
			{
				Platform = platform;
			}
		}
	}
}
