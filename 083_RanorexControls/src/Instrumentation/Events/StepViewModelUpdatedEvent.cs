using Ranorex.Common.Prism;
using Ranorex.Controls.Instrumentation.ViewModels.Steps;

namespace Ranorex.Controls.Instrumentation.Events
{
	/// <summary>
	/// Carries no payload. Subscribers only learn that a step view model was updated.
	/// </summary>
	internal sealed class StepViewModelUpdatedEvent : PubSubEvent
	{

	}
}
