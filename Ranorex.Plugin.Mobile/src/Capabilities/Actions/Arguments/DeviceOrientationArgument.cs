using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	public class DeviceOrientationArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "DeviceOrientation";

  		/// <summary>
    	/// Constructor for the <see cref="DeviceOrientationArgument"/> class.
    	/// </summary>
		public DeviceOrientationArgument()
            : base(
            	ArgName,
            	typeof(DeviceOrientation),
            	MobileResources.DescDeviceOrientationArgument,
            	DeviceOrientation.LandscapeRight)
        {
        }
    }
}
