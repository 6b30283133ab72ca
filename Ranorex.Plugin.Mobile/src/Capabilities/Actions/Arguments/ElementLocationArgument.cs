using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	public class ElementLocationArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "elementLocation";

  		/// <summary>
    	/// Constructor for the <see cref="ElementLocationArgument"/> class.
    	/// </summary>
        public ElementLocationArgument()
            : base(ArgName, typeof(string),
            	MobileResources.DescTouchElementLocationArgument, "Center")
        {
        }
    }
}
