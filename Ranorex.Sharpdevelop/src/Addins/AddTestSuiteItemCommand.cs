/*
 * Records a button-triggered add-test-suite telemetry event, then adds a new test suite through
 * ProjectUtil.
 */
using ICSharpCode.Core;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using SDProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;

namespace Ranorex.Addins
{
	using Sharpdevelop;
	using System;

	internal class AddTestSuiteItemCommand : AbstractCommand
	{
		public override void Run()
		{
			// Tracking comes first, so the event is recorded even if adding the suite fails.
			Core.RxTelemetry.Client.Track(AddTestModule.Event(AddTestModule.Type.TestSuite, AddTestModule.Trigger.Button));
			ProjectUtil.AddNewTestSuite();
		}
	}
}
