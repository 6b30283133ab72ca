/*
 * Pub/sub event carrying one bool, BrowserInstrumentation, in its payload. Publishers set it
 * through the constructor, and subscribers read it from the args object.
 */
using Ranorex.Common.Prism;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Events
{
	internal sealed class InstrumentationSelectedEvent : PubSubEvent<InstrumentationSelectedEvent.InstrumentationSelectedEventArgs>
	{
		internal class InstrumentationSelectedEventArgs
		{
			public bool BrowserInstrumentation { get; set; }

			public InstrumentationSelectedEventArgs(bool browserInstrumentation)
			{
				BrowserInstrumentation = browserInstrumentation;
			}
		}
	}
}
