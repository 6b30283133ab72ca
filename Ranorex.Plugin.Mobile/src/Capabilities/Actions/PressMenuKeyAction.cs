/*
 * Describes the PressMenuKey action, named through ParamName. It takes no arguments and shares one
 * empty static parameter contract, with a new empty argument array for each constructor call.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class PressMenuKeyAction : ActionDescriptor
	{
        public static readonly string ParamName = "PressMenuKey";
		public static readonly ParamsContract ParamsContract = new ParamsContract();

        public PressMenuKeyAction() : base(ParamName, MobileResources.DescPressBackKeyAction, null, InitArguments)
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
