using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ScrollToIndexArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "index";
  		/// <summary>
    	/// Constructor for the <see cref="ScrollToIndexArgument"/> class.
    	/// </summary>
        public ScrollToIndexArgument()
            : base(ArgName, typeof(int),
            	MobileResources.DescScrollToIndexArgument, 0)
        {
        }
    }
}
