/*
 * A glue rule that expands WebDriver document flavor elements and document-element flavor elements
 * into their children. The case list is built once in the constructor. A document yields its
 * children and an element yields its children. Any other source type falls to Else and yields an
 * empty sequence. Execute matches the state's source element and adds every returned child to the
 * state.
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
  internal sealed class WebDriverDocumentElementGlueRule : LineageGlueRule
  {
    private readonly IList<IMatcher<IEnumerable<FlavorElement>>> cases;

    public WebDriverDocumentElementGlueRule()
      : base("webdriver_element_rule", Localization.DocumentElementGlueRuleDescription, "webdriver", "webdriver", Action.Create)
    {
      cases = RxCondition.Cases<IEnumerable<FlavorElement>>(
        RxCondition.Case<WebDriverDocumentFlavorElement>.Do(CreateDocumentChildren),
        RxCondition.Case<WebDriverDocumentElementFlavorElement>.Do(CreateElementChildren),
        RxCondition.Else.Do<IEnumerable<FlavorElement>>(_ => Enumerable.Empty<FlavorElement>())
       );
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      state.CheckNotNull("state");

      // The result is materialized with ToList, which List.ForEach requires, so GetChildren is
      // enumerated once before adding.
      RxCondition.Match(state.SourceFlavorElement, cases)
        .ToList()
        .ForEach(e => state.AddElement(e));
    }

    /// <summary>
    /// The document and element cases need separate methods because each takes its own flavor type.
    /// </summary>
    private static IEnumerable<FlavorElement> CreateDocumentChildren(WebDriverDocumentFlavorElement documentFlavor)
    {
      return documentFlavor.GetChildren();
    }

    private static IEnumerable<FlavorElement> CreateElementChildren(WebDriverDocumentElementFlavorElement elementFlavor)
    {
      return elementFlavor.GetChildren();
    }
  }
}
