/*
 * Replaces a WinForms element with a multi-row grid wrapper when any entry of its full type
 * lineage contains the grid type name.
 */
using Ranorex.Core;
using System;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules
{
  internal class WinFormsGcMultiRowRule : LineageGlueRule
  {
    public WinFormsGcMultiRowRule()
      : base("winforms_gcmultirow", "Rule for GcMultiRow (GrapeCity) controls.",
      WinFormsFlavor.name, WinFormsFlavor.name, Action.Replace,
      new[] { "winforms" }, new string[0])
    {
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      var wfe = state.SourceFlavorElement as WinFormsFlavorElement;
      if (wfe == null)
      {
        return;
      }

      // Entries are matched by ordinal substring and null entries are skipped. Only the first
      // match adds an element, and no match adds nothing.
      foreach (var typeLineageEntry in wfe.FullTypeLineage)
      {
        if (typeLineageEntry != null
          && typeLineageEntry.IndexOf(WinFormsGcMultiRowItemFlavorElement.GcMultiRowTypeName,
            StringComparison.Ordinal)
          != -1)
        {
          var gcMultiRow = new WinFormsGcMultiRowItemFlavorElement(wfe);
          state.AddElement(gcMultiRow);
          return;
        }
      }
    }
  }
}
