/*
 * Describes the Touch action, whose single string argument, elementLocation, picks where on the
 * element the touch lands and defaults to Center.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class TouchAction : ActionDescriptor
  	{
		#region Public fields

		public static readonly string ActionName = "Touch";
		#endregion

		#region Constructor

		/// <summary>
    	/// Constructor for the <see cref="TouchAction"/> class.
    	/// </summary>
    	public TouchAction()
			: base(ActionName, MobileResources.DescTouchAction, null, InitArguments)
    	{
    	}
		#endregion

		#region Private properties

		/// <summary>
		/// Returns a new one-element array on each read.
		/// </summary>
		private static IList<Argument> InitArguments
  		{
    		get
    		{
        		return new[]
                	{
                    	new ElementLocationArgument()
                	};
    		}
		}
		#endregion
    }
}
