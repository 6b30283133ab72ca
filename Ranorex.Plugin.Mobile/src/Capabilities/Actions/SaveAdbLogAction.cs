/*
 * Describes the SaveAdbLog action with a single PathArgument. Its parameter contract is built once
 * in the static constructor and requires one String entry named "path".
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class SaveAdbLogAction : ActionDescriptor
	{
		public static readonly String ActionName = "SaveAdbLog";
		/// <summary>
		/// Assigned only in the static constructor, which runs before the first static access or
		/// instance creation, so readers never see it unassigned.
		/// </summary>
		internal static readonly ParamsContract<String> ParamsContract;

		public SaveAdbLogAction() : base(ActionName, MobileResources.DescSaveLog, null, InitArguments)
		{
		}

		private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
		{
			get
			{
				return new Ranorex.Core.ActionDescriptor.Argument[]
				{
					new PathArgument()
				};
			}
		}

		static SaveAdbLogAction()
		{
			var path = new ParamsContractEntry<String>();
			path.Required = true;
			path.ArgumentName = "path";            

			ParamsContract = new ParamsContract<String>(path);
		}
	}
}
