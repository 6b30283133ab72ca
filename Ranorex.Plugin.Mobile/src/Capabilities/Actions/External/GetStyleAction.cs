/*
 * Describes the GetStyle action. Its contract requires one string entry, Name, while the argument
 * list handed to the base descriptor stays empty, so Name is declared only in the contract.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.External
{
  internal class GetStyleAction : ActionDescriptor
  {
    public const string ActionName = "GetStyle";

    internal static readonly ParamsContract<string> ParamsContract
      = new ParamsContract<string>
        (
        new ParamsContractEntry<string>
          {
            Required = true, ArgumentName = "Name"
          }
        );
    /// <summary>
    /// Returns the same typed contract instance, exposed through the non-generic ParamsContract
    /// type.
    /// </summary>
    internal static ParamsContract ParamterContract => ParamsContract;

    public GetStyleAction()
      : base("GetStyle", string.Empty, null, InitArguments)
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
