using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ComponentArgument : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "component";

  		/// <summary>
    	/// Constructor for the <see cref="ComponentArgument"/> class.
    	/// </summary>
        public ComponentArgument()
            : base(ArgName, typeof(int),
            	MobileResources.DescComponent)
        {
        }
    }
}
