/*
 * Describes an action's return value as an action argument named "returns", whose type is the
 * generic parameter T.
 */
using Ranorex.Core;

namespace Ranorex.Plugin.Integrate.Capabilities.Actions
{
    internal class ReturnArgument<T> : ActionDescriptor.Argument
    {
        public const string ArgName = "returns";

        public ReturnArgument(string description) :
            base(ArgName, typeof(T), description)
        {
        }
    }
}
