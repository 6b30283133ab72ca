/*
 * Builds the child elements of a multi-row grid wrapper, adding them in this order: data cells,
 * column header and footer cells per section, row header cells, corner header cells, and finally
 * the control's native child windows. Each cell element gets a scope tag, four indices with -1 in
 * the positions that do not apply to its scope, and four type names fetched by one remote call per
 * cell. Counts are used as read, with no upper limit, and zero or negative counts add nothing.
 */
using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using System;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules
{
  internal class WinFormsGcMultiRowChildrenRule : LineageGlueRule
  {
    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Registered as a Create rule from the WinForms flavor to itself, unlike the spread children
    /// rule, which glues.
    /// </summary>
    public WinFormsGcMultiRowChildrenRule()
      : base("winforms_gcmultirow_child", "Rule for GcMultiRow children controls.",
      WinFormsFlavor.name, WinFormsFlavor.name, Action.Create,
      new[] { "winforms" }, Array.Empty<string>())
    {
    }

    public override void Execute(GlueRuleExecutionState state)
    {
      var gcMultiRow = state.SourceFlavorElement as WinFormsGcMultiRowItemFlavorElement;
      if (gcMultiRow == null)
      {
        return;
      }

      AddDataCells(state, gcMultiRow);
      AddColumnHeaderCells(state, gcMultiRow);
      AddColumnFooterCells(state, gcMultiRow);
      AddRowHeaderCells(state, gcMultiRow);
      AddCornerHeaderCells(state, gcMultiRow);
      AddScrollbars(state, gcMultiRow);
    }

    /// <summary>
    /// Iterates column by column: with 2 columns and 3 rows, cells are added as (row 0, col 0), (1,
    /// 0), (2, 0), then (0, 1) and so on. Data cells fill the first two indices with row and column
    /// and leave the last two at -1.
    /// </summary>
    private static void AddDataCells(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var columnCount = gcMultiRow.GetColumnCount();
      var rowCount = gcMultiRow.GetRowCount();

      if (columnCount <= 0 || rowCount <= 0)
      {
        return;
      }

      for (var col = 0; col < columnCount; col++)
      {
        for (var row = 0; row < rowCount; row++)
        {
          var cellData = TryGetCellTypeInfo(gcMultiRow.Wfe,
            new object[] { "data", row, col });

          var cell = new WinFormsGcMultiRowCellItemFlavorElement(gcMultiRow.Wfe,
            "data", row, col, -1, -1,
            cellData.TypeName, cellData.TypeFullName,
            cellData.EditTypeFullName, cellData.ValueTypeFullName);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Walks each column header section and adds one element per cell in that section. Sections
    /// reporting no cells are skipped, while later sections are still processed. Header cells set
    /// the first two indices to -1 and carry the section and cell index instead.
    /// </summary>
    private static void AddColumnHeaderCells(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var sectionCount = gcMultiRow.GetColumnHeaderSectionCount();
      if (sectionCount <= 0)
      {
        return;
      }

      for (var section = 0; section < sectionCount; section++)
      {
        var cellCount = gcMultiRow.GetColumnHeaderCellCount(section);
        if (cellCount <= 0)
        {
          continue;
        }

        for (var col = 0; col < cellCount; col++)
        {
          var cellData = TryGetCellTypeInfo(gcMultiRow.Wfe,
            new object[] { "colheader", section, col });

          var cell = new WinFormsGcMultiRowCellItemFlavorElement(gcMultiRow.Wfe,
            "colheader", -1, -1, section, col,
            cellData.TypeName, cellData.TypeFullName,
            cellData.EditTypeFullName, cellData.ValueTypeFullName);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Same layout as the column headers, applied to footer sections.
    /// </summary>
    private static void AddColumnFooterCells(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var sectionCount = gcMultiRow.GetColumnFooterSectionCount();
      if (sectionCount <= 0)
      {
        return;
      }

      for (var section = 0; section < sectionCount; section++)
      {
        var cellCount = gcMultiRow.GetColumnFooterCellCount(section);
        if (cellCount <= 0)
        {
          continue;
        }

        for (var col = 0; col < cellCount; col++)
        {
          var cellData = TryGetCellTypeInfo(gcMultiRow.Wfe,
            new object[] { "colfooter", section, col });

          var cell = new WinFormsGcMultiRowCellItemFlavorElement(gcMultiRow.Wfe,
            "colfooter", -1, -1, section, col,
            cellData.TypeName, cellData.TypeFullName,
            cellData.EditTypeFullName, cellData.ValueTypeFullName);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Adds at most one header cell per data row, always at index 0, and only when row headers are
    /// shown. Rows whose type lookup yields a null or empty type name get no header cell.
    /// </summary>
    private static void AddRowHeaderCells(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var rowCount = gcMultiRow.GetRowCount();
      if (rowCount <= 0)
      {
        return;
      }

      if (!gcMultiRow.HasRowHeaders())
      {
        return;
      }

      for (var row = 0; row < rowCount; row++)
      {
        var cellData = TryGetCellTypeInfo(gcMultiRow.Wfe,
          new object[] { "rowheader", row, 0 });

        if (string.IsNullOrEmpty(cellData.TypeName))
        {
          continue;
        }

        var cell = new WinFormsGcMultiRowCellItemFlavorElement(gcMultiRow.Wfe,
          "rowheader", row, -1, -1, 0,
          cellData.TypeName, cellData.TypeFullName,
          cellData.EditTypeFullName, cellData.ValueTypeFullName);
        state.AddElement(cell);
      }
    }

    /// <summary>
    /// Adds one corner cell per column header section, at index 0, only when column header sections
    /// exist and row headers are shown. Sections without a type name are skipped.
    /// </summary>
    private static void AddCornerHeaderCells(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var sectionCount = gcMultiRow.GetColumnHeaderSectionCount();
      if (sectionCount <= 0)
      {
        return;
      }

      if (!gcMultiRow.HasRowHeaders())
      {
        return;
      }

      for (var section = 0; section < sectionCount; section++)
      {
        var cellData = TryGetCellTypeInfo(gcMultiRow.Wfe,
          new object[] { "cornerheader", section, 0 });

        if (string.IsNullOrEmpty(cellData.TypeName))
        {
          continue;
        }

        var cell = new WinFormsGcMultiRowCellItemFlavorElement(gcMultiRow.Wfe,
          "cornerheader", -1, -1, section, 0,
          cellData.TypeName, cellData.TypeFullName,
          cellData.EditTypeFullName, cellData.ValueTypeFullName);
        state.AddElement(cell);
      }
    }

    /// <summary>
    /// Wraps each unfiltered native child window as a WinForms element, whatever its kind, and
    /// skips null conversions. The count is only used for a debug log line.
    /// </summary>
    private static void AddScrollbars(GlueRuleExecutionState state,
      WinFormsGcMultiRowItemFlavorElement gcMultiRow)
    {
      var childHandles = Win32Flavor.GetChildWindowHandles(gcMultiRow.Wfe.Handle);
      var added = 0;

      foreach (var childHandle in childHandles)
      {
        var flavorElement = Win32Flavor.CreateFlavorElement(childHandle,
          out _, out _);
        if (flavorElement == null) continue;
        {
          var win32Element = flavorElement as Win32FlavorElement;
          if (win32Element == null || !Win32Flavor.instance.IsFilteredWindow(
                win32Element.Handle, false))
          {
            var childFlavorElement = (WinFormsFlavorElement.FromWin32Element(
              flavorElement as Win32FlavorElement,
              out _));

            if (childFlavorElement != null)
            {
              state.AddElement(childFlavorElement);
              added++;
            }
          }
        }
      }

      if (added > 0)
      {
        logger.Debug($"Added {added} scrollbar/child elements");
      }
    }

    /// <summary>
    /// The remote call must return a CellTypeInfo object directly. Any other reply, or an
    /// exception, leaves a fresh default instance, so the result is never null. The cast to object
    /// keeps the array as a single argument value.
    /// </summary>
    private static WinForms.Mescius.CellTypeInfo
      TryGetCellTypeInfo(WinFormsFlavorElement wfe,
      object[] inputData)
    {
      var cellTypeInfo = new WinForms.Mescius.CellTypeInfo();

      try
      {
        if (wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetCellTypeInfo,
          (object)inputData) is WinForms.Mescius.CellTypeInfo data)
        {
          cellTypeInfo = data;
        }
      }
      catch (Exception e)
      {
        // Logs the scope tag from the first array element, falling back to "unknown" for a null or
        // empty array.
        var scopeStr = inputData is { Length: > 0 } ? inputData[0]?.ToString() : "unknown";
        logger.Debug(e, $"Failed to get cell type info for scope={scopeStr}");
      }

      return cellTypeInfo;
    }
  }
}
