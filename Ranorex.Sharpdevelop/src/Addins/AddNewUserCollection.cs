/*
 * Menu command that records a telemetry event for adding a user code collection from a button,
 * then has the project utility add the new collection.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;

namespace Ranorex.Addins
{
	using Sharpdevelop;
	using System;
	using SDProjectItem = ICSharpCode.SharpDevelop.Project.ProjectItem;

	internal class AddNewUserCollection : AbstractCommand
	{
		/// <summary>
		/// Returns the project items that ProjectUtil reports as added; Run discards the list.
		/// </summary>
		public static IList<FileProjectItem> AddUserCollectionModule()
		{
			return ProjectUtil.AddNewUserCodeCollection();
		}

		public override void Run()
		{
			Core.RxTelemetry.Client.Track(AddTestModule.Event(AddTestModule.Type.UserCodeCollection, AddTestModule.Trigger.Button));
			AddUserCollectionModule();
		}
	}
}
