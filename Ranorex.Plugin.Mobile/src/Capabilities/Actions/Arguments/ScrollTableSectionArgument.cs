using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ScrollTableSectionArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "Section";

  		/// <summary>
    	/// Constructor for the <see cref="ScrollTableSectionArgument"/> class.
    	/// </summary>
        public ScrollTableSectionArgument()
            : base(ArgName, typeof(int),
            	MobileResources.DescTableSectionArgument)
        {
        }
    }
}
