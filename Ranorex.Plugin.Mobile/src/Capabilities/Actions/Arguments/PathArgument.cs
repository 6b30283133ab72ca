using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class PathArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "path";

  		/// <summary>
    	/// Constructor for the <see cref="PathArgument"/> class.
    	/// </summary>
        public PathArgument()
            : base(ArgName, typeof(string),
            	MobileResources.DescPathArgument)
        {
        }
    }
}
