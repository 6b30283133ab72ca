using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ComponentRowArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "row";

  		/// <summary>
    	/// Constructor for the <see cref="ComponentRowArgument"/> class.
    	/// </summary>
        public ComponentRowArgument()
            : base(ArgName, typeof(int),
            	MobileResources.DescRow)
        {
        }
    }
}
