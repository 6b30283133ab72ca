/*
 * Describes the PerformClick action with an empty description, no return argument, no declared
 * arguments and a contract without entries.
 */
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions.External
{
  internal class PerformClickAction : ActionDescriptor
  {
    public const string ActionName = "PerformClick";

      #region Public fields

      /// <summary>
      /// This contract field is public, while the other external actions keep theirs internal.
      /// </summary>
      public static readonly ParamsContract ParamsContract =
        new ParamsContract();

      #endregion

      internal static ParamsContract ParamterContract => ParamsContract;

    /// <summary>
    /// The literal name must stay equal to ActionName.
    /// </summary>
    public PerformClickAction()
      : base("PerformClick", string.Empty, null, InitArguments)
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
