/*
 * A glue rule that expands a WebDriver alert flavor element into its children. The constructor
 * builds the case list once. Execute matches the state's source element against that list and adds
 * each returned child to the state. Any other element type reaches the Else case, which yields no
 * children.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Core;
using static Ranorex.Core.Plugin;
using Ranorex.Libs;
using Ranorex.Plugin.Driver;
using Ranorex.Plugin.Integrate.Flavor;

namespace Ranorex.Plugin.Integrate.Rules
{
  internal sealed class WebDriverDocumentAlertGlueRule : LineageGlueRule
  {
    private readonly IList<IMatcher<IEnumerable<FlavorElement>>> cases;

    public WebDriverDocumentAlertGlueRule()
      : base("webdriver_alert_rule", Localization.DocumentElementGlueRuleDescription, "webdriver", "webdriver", Action.Create)
    {
      cases = RxCondition.Cases<IEnumerable<FlavorElement>> (
        RxCondition.Case<WebDriverDocumentAlertFlavorElement>.Do (CreateElementChildren),
        RxCondition.Else.Do<IEnumerable<FlavorElement>> (_ => Enumerable.Empty<FlavorElement> ())
       );
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      // A null state is rejected here before any matching happens.
      state.CheckNotNull("state");

      // ToList is needed for List.ForEach, and it enumerates the children once before any of them
      // is added.
      RxCondition.Match(state.SourceFlavorElement, cases)
        .ToList()
        .ForEach(e => state.AddElement(e));
    }

    private static IEnumerable<FlavorElement> CreateElementChildren(WebDriverDocumentAlertFlavorElement elementFlavor)
    {
      return elementFlavor.GetChildren();
    }
  }
}
