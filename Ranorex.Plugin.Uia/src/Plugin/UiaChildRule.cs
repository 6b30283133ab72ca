using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{

  /// <summary>
  /// Glue rule for finding direct child elements in the UIA environment
  /// </summary>
  public class UiaChildRule : UiaBaseRule
  {
    internal const string RuleName = "uia_child";

    private static readonly IEnumerable<string> FilteredChildrenClassNames = new List<string>
    {
      "Intermediate D3D Window", // LibreOffice
      "TabStrip::TabDragContextImpl" // IE9+; name: "TabDragContext"; always disabled, invisible, offscreen, i.e. useless;
    };

    /// <summary>
    /// New UIA child glue rule
    /// </summary>
    public UiaChildRule()
      : base(RuleName,
             "Creates child elements in the UIA flavor.",
             UiaFlavor.name, UiaFlavor.name,
             Action.Create)
    {
    }

    /// <inheritdoc/>
    protected override void ExecuteUia(GlueRuleExecutionState state)
    {
      var uiaFrame = state.SourceFlavorElement as UiaFlavorElement;
      if (uiaFrame == null)
        return;

      foreach (UiaFlavorElement frame in uiaFrame.Children)
      {
        if (Win32Flavor.Instance.IsFilteredProcess(frame.ProcessId)) // excluded by Win32 flavor, e.g. RanorexSpy.exe or UIABundleOrchestrator.exe
          continue;

        if (((IList<string>)FilteredChildrenClassNames).Contains(frame.ClassName))
          continue;

        state.AddElement(frame);
      }
    }

  }

}
