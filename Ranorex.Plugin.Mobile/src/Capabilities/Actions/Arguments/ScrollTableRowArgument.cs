using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ScrollTableRowArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "row";

  		/// <summary>
    	/// Constructor for the <see cref="ScrollTableRowArgument"/> class.
    	/// </summary>
        public ScrollTableRowArgument()
            : base(ArgName, typeof(int),
            	MobileResources.DescScrollTableRowArgument)
        {
        }
    }
}
