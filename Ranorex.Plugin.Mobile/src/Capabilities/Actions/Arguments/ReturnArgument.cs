using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
	internal class ReturnArgument<T> : Argument
  	{
		/// <summary>
		/// Argument name of this argument.
		/// </summary>
		public const string ArgName = "returns";

  		/// <summary>
    	/// Constructor for the <see cref="ReturnArgument{T}"/> class.
    	/// </summary>
        public ReturnArgument()
            : base(ArgName, typeof(T),
            	MobileResources.DescReturns)
        {
        }
    }
}
