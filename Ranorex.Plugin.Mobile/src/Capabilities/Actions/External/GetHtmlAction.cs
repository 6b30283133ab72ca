/*
 * Describes the GetHtml action with an empty description and no return argument. It declares no
 * arguments, and its contract has no entries.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.External
{
  internal class GetHtmlAction : ActionDescriptor
  {
    public const string ActionName = "GetHtml";

    internal static readonly ParamsContract ParamsContract =
      new ParamsContract();

    internal static ParamsContract ParamterContract => ParamsContract;

    /// <summary>
    /// The name passed here is a literal equal to ActionName, so a rename has to change both.
    /// </summary>
    public GetHtmlAction()
      : base("GetHtml", string.Empty, null, InitArguments)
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
