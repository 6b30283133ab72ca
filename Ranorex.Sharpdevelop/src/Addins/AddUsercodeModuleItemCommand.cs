/*
 * Records a button-triggered add-user-code-module telemetry event and then creates a new user code
 * module through ProjectUtil.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using SDProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;

namespace Ranorex.Addins
{
	using Sharpdevelop;
	using System;

	internal class AddUsercodeModuleItemCommand : AbstractCommand
	{

		/// <summary>
		/// Static entry that sends no telemetry and returns the project items ProjectUtil created.
		/// </summary>
		public static IList<FileProjectItem> AddUsercodeModule()
		{
			return ProjectUtil.AddNewUserCodeModule();
		}

		public override void Run()
		{
			Core.RxTelemetry.Client.Track(AddTestModule.Event(AddTestModule.Type.UserCode, AddTestModule.Trigger.Button));
			AddUsercodeModule();
		}
	}
}
