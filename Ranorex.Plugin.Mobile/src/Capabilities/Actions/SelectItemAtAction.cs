/*
 * Describes the SelectItemAt action, which takes one integer argument, index, that defaults to 0,
 * and has no return argument.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class SelectItemAtAction : ActionDescriptor
	{
		public static readonly string ActionName = "SelectItemAt";

		public SelectItemAtAction()
			: base(ActionName, MobileResources.DescSelectItemAtAction, null, InitArguments)
		{

		}

  		private static IList<Argument> InitArguments
  		{
    		get
    		{
				// The list holds a single ScrollToIndexArgument.
				return new List<Argument>
						   {
						   		new ScrollToIndexArgument()

						   };
			}
		}
	}
}
