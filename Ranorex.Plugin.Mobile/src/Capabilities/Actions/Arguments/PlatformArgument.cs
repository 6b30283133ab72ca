using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	public class PlatformArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "platform";

  		/// <summary>
    	/// Constructor for the <see cref="PlatformArgument"/> class.
    	/// Describes the platform of an argument.
    	/// </summary>
		public PlatformArgument()
            : base(
            	ArgName,
            	typeof(RemotePlatform),
            	MobileResources.DescPlatform,
            	RemotePlatform.Android)
        {
        }
    }
}
