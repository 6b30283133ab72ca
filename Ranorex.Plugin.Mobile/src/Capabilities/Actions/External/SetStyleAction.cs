/*
 * Describes the SetStyle action. Its contract requires two string entries, Name and then Value,
 * while the argument list given to the base descriptor stays empty.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.External
{
  internal class SetStyleAction : ActionDescriptor
  {
    public const string ActionName = "SetStyle";

    /// <summary>
    /// The entry order Name, Value fixes which string is read as the style name and which as its
    /// value, matching the two generic string arguments.
    /// </summary>
    internal static readonly ParamsContract<string, string> ParamsContract
      = new ParamsContract<string, string>
        (
        new ParamsContractEntry<string>
          {
            Required = true, ArgumentName = "Name"
          },
        new ParamsContractEntry<string>
          {
            Required = true, ArgumentName = "Value"
          }
        );
    /// <summary>
    /// Returns the same instance as ParamsContract, typed as the non-generic base.
    /// </summary>
    internal static ParamsContract ParamterContract => ParamsContract;

    public SetStyleAction()
      : base("SetStyle", string.Empty, null, InitArguments)
    {
    }

    private static IList<Argument> InitArguments
    {
      get
      {
        var arguments = new List<Argument>()
                        {
                        };

        return arguments;
      }
    }
  }
}
