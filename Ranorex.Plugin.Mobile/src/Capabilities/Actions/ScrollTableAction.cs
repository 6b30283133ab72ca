/*
 * Describes the ScrollTable action, which ActionDescriptorFactory creates by its ActionName. It
 * takes two arguments in a fixed order, section first and then row, and declares no return
 * argument.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;
using Ranorex.Plugin.Mobile.Capabilities.Ios;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class ScrollTableAction : ActionDescriptor
	{
        public static readonly string ActionName = "ScrollTable";

		public ScrollTableAction() : base(ActionName, MobileResources.DescScrollTableAction, null, InitArguments)
		{
		}

        private static IList<Ranorex.Core.ActionDescriptor.Argument> InitArguments
        {
            get
            {
				return new List<Ranorex.Core.ActionDescriptor.Argument>(){
					new ScrollTableSectionArgument (),
					new ScrollTableRowArgument ()
				};
            }
        }
    }
}
