using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class DeviceArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "device";

  		/// <summary>
    	/// Constructor for the <see cref="DeviceArgument"/> class.
    	/// </summary>
        public DeviceArgument()
            : base(ArgName, typeof(object), string.Empty)
        {
        }
    }
}
