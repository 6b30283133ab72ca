/*
 * Pub/sub event without a payload; publishing it only notifies subscribers.
 */
using Ranorex.Common.Prism;

namespace Ranorex.Controls.Instrumentation.Events
{
	internal sealed class StepViewModelUpdatedEvent : PubSubEvent
	{

	}
}
