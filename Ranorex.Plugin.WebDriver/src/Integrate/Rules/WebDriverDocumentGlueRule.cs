/*
 * A glue rule that creates document flavor elements under a WebDriver endpoint flavor element, one
 * for each document of each browser the endpoint reports. Execute matches the source element: an
 * endpoint goes to CreateEndpointChildren, and any other type gets an empty list from Else. Every
 * created element is then added to the state, and the count is logged.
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
  internal sealed class WebDriverDocumentGlueRule : LineageGlueRule
  {
    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly IList<IMatcher<List<WebDriverDocumentFlavorElement>>> cases;

    public WebDriverDocumentGlueRule()
      : base("webdriver_document_rule", Localization.DocumentGlueRuleDescription, "webdriver", "webdriver", Action.Create)
    {
      cases = RxCondition.Cases<List<WebDriverDocumentFlavorElement>> (
        RxCondition.Case<WebDriverEndpointFlavorElement>.Do (CreateEndpointChildren),
        RxCondition.Else.Do<List<WebDriverDocumentFlavorElement>> (_ => new List<WebDriverDocumentFlavorElement> ())
        );
    }

    public override void Execute (GlueRuleExecutionState state)
    {
      state.CheckNotNull ("state");

      var docs = RxCondition.Match (state.SourceFlavorElement, cases);
      // docs is a List, so Count costs no extra enumeration. With no browsers or no documents,
      // this logs zero and nothing is added.
      logger.Debug ($"Created {docs.Count} doc flavor elements.");

      foreach (var fe in docs) {
        state.AddElement (fe);
      }
    }

    private static List<WebDriverDocumentFlavorElement> CreateEndpointChildren (WebDriverEndpointFlavorElement endpointFlavor)
    {
      logger.Debug ($"Create document flavor elements for endpoint {endpointFlavor}.");

      // This loop only logs each browser. Browsers is read again below to build the result.
      foreach (var b in endpointFlavor.Browsers) {
        logger.Debug ($"Inspecting browser {b}.");
      }

      // SelectMany keeps each document paired with the browser it came from, in browser order. For
      // example, two browsers with 3 and 1 documents give four elements: three carrying the first
      // browser and one carrying the second.
      return endpointFlavor.Browsers
        .SelectMany (b => b.Documents, (b, d) => new { Browser = b, Document = d })
        .Select (bd => new WebDriverDocumentFlavorElement (bd.Browser, bd.Document))
        .ToList ();
    }
  }
}
