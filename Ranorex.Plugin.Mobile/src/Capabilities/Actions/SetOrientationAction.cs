/*
 * Describes the SetOrientation action, which takes one DeviceOrientation argument defaulting to
 * LandscapeRight. A single required contract entry names the same parameter, so the descriptor's
 * argument and the contract describe one value.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class SetOrientationAction : ActionDescriptor
  	{
		#region Public fields

    	/// <summary>
    	/// Name of this action.
    	/// </summary>
    	public static readonly string ActionName = "SetOrientation";
		#endregion

		#region Internal fields

		/// <summary>
		/// The entry name equals DeviceOrientationArgument.ArgName, so the contract and the
		/// declared argument refer to the same parameter; rename both together.
		/// </summary>
		internal static readonly ParamsContract<DeviceOrientation> ParamsContract =
    		new ParamsContract<DeviceOrientation>(new ParamsContractEntry<DeviceOrientation>
    												{
    													Required = true,
    													ArgumentName = "DeviceOrientation"
    												});
		#endregion

		#region Constructor

		/// <summary>
    	/// Constructor for the <see cref="SetOrientationAction"/> class.
    	/// </summary>
    	public SetOrientationAction()
			: base(ActionName, MobileResources.DescSetDeviceOrientation, null, InitArguments)
    	{
    	}
		#endregion

		#region Private properties

		private static IList<Argument> InitArguments
  		{
    		get
    		{
        		// A new one-element array is returned on each read, and an array satisfies
        		// IList<Argument>.
        		return new[]
                	{
                    	new DeviceOrientationArgument()
                	};
    		}
		}
		#endregion
   }
}
