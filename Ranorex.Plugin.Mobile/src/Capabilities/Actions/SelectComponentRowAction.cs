/*
 * Describes the SelectRowInComponent action, which takes two integer arguments, component and then
 * row, and has no return argument.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class SelectComponentRowAction : ActionDescriptor
	{
		public static readonly string ActionName = "SelectRowInComponent";

		public SelectComponentRowAction()
			: base(ActionName, MobileResources.DescSelectComponentRowAction, null, InitArguments)
		{
		}

		/// <summary>
		/// Each read builds new argument instances.
		/// </summary>
		private static IList<Argument> InitArguments
  		{
    		get
    		{
				return new List<Argument>
						   {
							   new ComponentArgument(),
							   new ComponentRowArgument()
						   };
			}
		}
	}
}
