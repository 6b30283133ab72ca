/*
 * Describes the ScrollToIndex action, which ActionDescriptorFactory creates for the name
 * "ScrollToIndex". It takes a single ScrollToIndexArgument, declares no return argument, and
 * builds a new argument list for each construction.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;
using System.Collections.Generic;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class ScrollToIndexAction : ActionDescriptor
	{
        public static readonly string ActionName = "ScrollToIndex";

		public ScrollToIndexAction() : base (ActionName,  MobileResources.DescScrollToIndexArgument, null, InitArguments)
		{
		}

        private static IList<ActionDescriptor.Argument> InitArguments
        {
            get
            {
                return new List<ActionDescriptor.Argument>(){
					new ScrollToIndexArgument()
				};
            }
        }
    }
}
