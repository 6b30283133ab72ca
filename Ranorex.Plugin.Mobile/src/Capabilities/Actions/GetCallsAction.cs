/*
 * Describes the GetCalls action. It passes null for its argument list and declares a
 * GetCallsReturnArgument as its result.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting.Data;
using Ranorex.Plugin.Mobile.JalvaLor.Capabilities.Actions.Arguments;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
    public class GetCallsAction : ActionDescriptor
    {
        public static readonly string ActionName = "GetCalls";

        public GetCallsAction()
            : base(ActionName,
            MobileResources.DescGetCallsAction,
            new GetCallsReturnArgument(), null)
        {
        }
    }
}
