using Ranorex.Common.Prism;

namespace Ranorex.Controls.Instrumentation
{
	/// <summary>
	/// The events the instrumentation wizard's window and pages publish to each other, all on the process-wide
	/// event aggregator.
	/// </summary>
	internal static class EventAggregator
	{
		public static TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			return GlobalEventAggregator.Instance.GetEvent<TEventType>();
		}
	}
}
