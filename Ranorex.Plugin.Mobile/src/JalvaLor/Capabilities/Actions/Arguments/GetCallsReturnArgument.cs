/*
 * Describes an action's return argument named "Calls", typed as a phone call collection, with its
 * description taken from resources.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;

namespace Ranorex.Plugin.Mobile.JalvaLor.Capabilities.Actions.Arguments
{
    internal class GetCallsReturnArgument : ActionDescriptor.Argument
    {
        public GetCallsReturnArgument() : base("Calls", typeof(PhoneCallCollection), MobileResources.DescGetCallsReturnArgument)
        {
        }
    }


}
