/*
 * Describes the Util action, which carries a required Command string and an optional Param string.
 * The action name is kept in ParamName rather than ActionName, and the action description and both
 * argument descriptions are fixed literals instead of resource texts.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	internal class UtilDeviceAppAction : ActionDescriptor
  	{
		#region Public fields

		/// <summary>
    	/// Name of this action (if possible do not change it!)
    	/// </summary>
    	public static readonly string ParamName = "Util";

    	/// <summary>
    	/// The <see cref="ParamsContract"/> used for this action.
    	/// </summary>
    	public static readonly ParamsContract<string, string> Contract =
      		new ParamsContract<string, string>(new ParamsContractEntry<string>
                                                  	{
                                                      	Required = true,
                                                      	ArgumentName = "Command"
                                                  	},
                                                 new ParamsContractEntry<string>
                                                  	{
                                                      	Required = false,
                                                      	ArgumentName = "Param"
                                                  	});
		#endregion

		#region Constructor

		/// <summary>
    	/// Constructor for the <see cref="UtilDeviceAppAction"/> class.
    	/// </summary>
		public UtilDeviceAppAction()
			: base(ParamName, "No Description", null, InitArguments)
    	{
    	}
		#endregion

		#region Private properties

		/// <summary>
		/// The names and order, Command then Param, match the contract entries, so a rename or
		/// reorder must touch both places.
		/// </summary>
		private static IList<Argument> InitArguments
  		{
    		get
    		{
        		return new[]
                	{
                    	new Argument( "Command", typeof(string), "No Description" ),
                    	new Argument( "Param", typeof(string), "No Description" )
                	};
    		}
		}
		#endregion
    }
}
