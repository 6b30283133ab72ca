using ICSharpCode.Core;
using Ranorex.Core.RxTelemetry;
using Ranorex.Core.RxTelemetry.Events;
using SDProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;

namespace Ranorex.Addins
{
	using Sharpdevelop;
	using System;

	internal class AddTestSuiteItemCommand : AbstractCommand
	{
		public override void Run()
		{
			Core.RxTelemetry.Client.Track(AddTestModule.Event(AddTestModule.Type.TestSuite, AddTestModule.Trigger.Button));
			ProjectUtil.AddNewTestSuite();
		}
	}
}
