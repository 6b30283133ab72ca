/*
 * Declares a string action argument named subElementString, whose description is a fixed literal
 * rather than a resource text.
 */
using Ranorex.Core;
using static Ranorex.Core.ActionDescriptor;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.Arguments
{
  internal class SubElementStringArgument : Argument
  {
    private const string ArgumentName = "subElementString";

    public SubElementStringArgument()
      : base(ArgumentName, typeof(string), "<missing>")
    {
    }
  }
}
