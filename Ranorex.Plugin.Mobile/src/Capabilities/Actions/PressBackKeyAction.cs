/*
 * Describes the PressBackKey action, which takes no arguments. Its empty parameter contract is one
 * static instance shared by all users, while each constructor call gets a new empty argument
 * array.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class PressBackKeyAction : ActionDescriptor
	{
        public static readonly string ActionName = "PressBackKey";
        public static readonly ParamsContract ParamsContract = new ParamsContract();

        public PressBackKeyAction() : base(ActionName, MobileResources.DescPressBackKeyAction, null, InitArguments)
		{
		}

		private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
		{
			get
			{
				return new Ranorex.Core.ActionDescriptor.Argument[]
				{
				};
			}
		}
	}
}
