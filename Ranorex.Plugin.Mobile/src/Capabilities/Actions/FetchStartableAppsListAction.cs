/*
 * Describes the FetchStartableApps action, which takes no arguments and declares no return
 * argument.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class FetchStartableAppsListAction : ActionDescriptor
	{
		public const String ActionName = "FetchStartableApps";

		public FetchStartableAppsListAction() : base(ActionName,
            MobileResources.DescFetchStartableAppsAction, null, InitArguments)
		{
		}

		internal static ParamsContract ParamterContract
		{
			get
			{
				// Creates a new empty contract on each read, so two reads never return the same
				// instance.
				return new ParamsContract();
			}
		}

		private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
		{
			get
			{
				return new List<Ranorex.Core.ActionDescriptor.Argument>();
			}
		}
	}
}
