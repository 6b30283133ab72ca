/*
 * Builds the child elements of a spread control wrapper: data cells, then row header, column
 * header and column footer cells, then the control's native child windows, each added to the glue
 * rule state in that order. Every cell is a WinFormsFpCellItemFlavorElement built from a scope,
 * its indices inside that scope, indices shifted by the sizes of the header areas, and cell type
 * data fetched by one remote call per cell. All sizes come from remote property reads on the
 * spread element, and each dimension is capped at MaxCellCount. A failed read yields 0 or false,
 * so that area simply gets no cells.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.Mescius.FpSpread.Rules
{
  public class WinFormsFpSpreadChildrenRule : LineageGlueRule
  {
    private static readonly NLog.Logger
      logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Upper bound for every row or column count read below. With both dimensions capped, a sheet
    /// yields at most 50 × 50 = 2500 data cells, and each one costs a remote call.
    /// </summary>
    private const int MaxCellCount = 50;
    private const int DefaultTimeout = 2000;
    private const string FarPointSpreadTypeName = "FarPoint.Win.Spread.FpSpread";

    /// <summary>
    /// Registers the rule under its id as a Glue rule from the WinForms flavor to the WinForms
    /// flavor, with a one-entry list holding "winforms" and an empty second list.
    /// </summary>
    public WinFormsFpSpreadChildrenRule()
      : base("winforms_farpoint_fpspread_child",
        "Rule for FarPoint (GrapeCity) FpSpread children controls.",
        WinFormsFlavor.name, WinFormsFlavor.name, Action.Glue,
        new[] { "winforms" }, Array.Empty<string>())
    {
    }

    /// <inheritdoc/>
    public override void Execute(GlueRuleExecutionState state)
    {
      // The rule acts only when the source element is the spread wrapper; for any other element it
      // adds nothing.
      var fpSpread = state.SourceFlavorElement as WinFormsFpSpreadItemFlavorElement;
      if (fpSpread == null)
      {
        return;
      }

      // Add dataCells to flavorElement
      AddDataCells(state, fpSpread);

      //Add rowHeader to flavorElement
      AddRowHeaderCells(state, fpSpread);

      // Add columnHeader to flavorElement
      AddColumnHeaderCells(state, fpSpread);

      // Add columnFooter to flavorElement
      AddColumnFooterCells(state, fpSpread);

      AddScrollBars(state, fpSpread);
    }

    /// <summary>
    /// Adds one cell per data row and column in row-major order. Each cell keeps its sheet indices
    /// for remote calls plus indices shifted past the headers: with 2 column header rows and 1 row
    /// header column, data cell (0, 0) is also given (2, 1).
    /// </summary>
    private static void AddDataCells(GlueRuleExecutionState state,
      WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var dataRowsCount = GetDataRowsCount(fpSpread);
      var dataColumnsCount = GetDataColumnsCount(fpSpread);
      var rowHeaderColumnsCount = GetRowHeaderColumnsCount(fpSpread);
      var columnHeaderRowsCount = GetColumnHeaderRowsCount(fpSpread);

      for (var row = 0; row < dataRowsCount; row++)
      {
        for (var col = 0; col < dataColumnsCount; col++)
        {
          var cellData = TryGetCellTypeInfo(fpSpread.Wfe,
            new Ranorex.Plugin.WinForms.MethodArgs
            {
              Scope = Ranorex.Plugin.WinForms.ScopeType.ActiveSheetCells,
              RowIndex = row,
              ColumnIndex = col
            });

          var cell = new WinFormsFpCellItemFlavorElement(fpSpread.Wfe,
            Ranorex.Plugin.WinForms.ScopeType.ActiveSheetCells, row, col,
            row + columnHeaderRowsCount, col + rowHeaderColumnsCount, cellData);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Adds row header cells only when the sheet shows row headers and both header dimensions are
    /// positive. Rows are shifted down by the column header rows, while columns keep their own
    /// index. Row header cells therefore occupy columns 0 to rowHeaderColumnsCount - 1, the range
    /// that data cells skip.
    /// </summary>
    private static void AddRowHeaderCells(GlueRuleExecutionState state,
      WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      if (!fpSpread.HasRowHeaders())
      {
        return;
      }

      var rowHeaderRowsCount = GetRowHeaderRowsCount(fpSpread);
      var rowHeaderColumnsCount = GetRowHeaderColumnsCount(fpSpread);
      var columnHeaderRowsCount = GetColumnHeaderRowsCount(fpSpread);

      if (rowHeaderRowsCount <= 0 || rowHeaderColumnsCount <= 0)
      {
        return;
      }

      for (var row = 0; row < rowHeaderRowsCount; row++)
      {
        for (var col = 0; col < rowHeaderColumnsCount; col++)
        {
          var cellData = TryGetCellTypeInfo(fpSpread.Wfe,
            new Ranorex.Plugin.WinForms.MethodArgs
            {
              Scope = Ranorex.Plugin.WinForms.ScopeType.RowHeaderCells,
              RowIndex = row,
              ColumnIndex = col
            });

          var cell = new WinFormsFpCellItemFlavorElement(fpSpread.Wfe,
            Ranorex.Plugin.WinForms.ScopeType.RowHeaderCells, row, col,
            row + columnHeaderRowsCount, col,cellData);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Adds column header cells when column headers are visible. These occupy the top rows, so both
    /// shifted indices equal the scope indices. The width comes from the header's own column count
    /// rather than from the data column count.
    /// </summary>
    private static void AddColumnHeaderCells(GlueRuleExecutionState state,
      WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      if (!fpSpread.HasColumnHeaders())
      {
        return;
      }

      var columnHeaderRowsCount = GetColumnHeaderRowsCount(fpSpread);
      var columnHeaderColumnsCount = GetColumnHeaderColumnsCount(fpSpread);

      if (columnHeaderRowsCount <= 0 || columnHeaderColumnsCount <= 0)
      {
        return;
      }

      for (var row = 0; row < columnHeaderRowsCount; row++)
      {
        for (var col = 0; col < columnHeaderColumnsCount; col++)
        {
          var cellData = TryGetCellTypeInfo(fpSpread.Wfe,
            new Ranorex.Plugin.WinForms.MethodArgs
            {
              Scope = Ranorex.Plugin.WinForms.ScopeType.ColumnHeaderCells,
              RowIndex = 0,
              ColumnIndex = col
            });

          var cell = new WinFormsFpCellItemFlavorElement(fpSpread.Wfe,
            Ranorex.Plugin.WinForms.ScopeType.ColumnHeaderCells, row, col, row, col, cellData);
          state.AddElement(cell);
        }
      }
    }

    /// <summary>
    /// Adds column footer cells when footers are visible, placing each footer row after the header
    /// and data rows. Because the data row count is capped, a sheet with 2 header rows and 200 data
    /// rows places footer row 0 at shifted row 2 + 50 = 52.
    /// </summary>
    private static void AddColumnFooterCells(GlueRuleExecutionState state,
      WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      if (!fpSpread.HasColumnFooters())
      {
        return;
      }

      var columnFooterRowsCount = GetColumnFooterRowsCount(fpSpread);
      var columnFooterColumnsCount = GetColumnFooterColumnsCount(fpSpread);

      var dataRowsCount = GetDataRowsCount(fpSpread);
      var columnHeaderRowsCount = GetColumnHeaderRowsCount(fpSpread);

      if (columnFooterRowsCount <= 0 || columnFooterColumnsCount <= 0)
      {
        return;
      }

      for (var row = 0; row < columnFooterRowsCount; row++)
      {
        for (var col = 0; col < columnFooterColumnsCount; col++)
        {
          var cellData = TryGetCellTypeInfo(fpSpread.Wfe,
            new Ranorex.Plugin.WinForms.MethodArgs
            {
              Scope = Ranorex.Plugin.WinForms.ScopeType.ColumnFooterCells,
              RowIndex = row,
              ColumnIndex = col
            });

          var cell = new WinFormsFpCellItemFlavorElement(fpSpread.Wfe,
            Ranorex.Plugin.WinForms.ScopeType.ColumnFooterCells, row, col,
            row + columnHeaderRowsCount + dataRowsCount, col, cellData);
          state.AddElement(cell);
        }
      }
    }


    /// <summary>
    /// Wraps each native child window of the control as a WinForms element, whatever kind of window
    /// it is. Children that cannot be turned into a flavor element are skipped, as are those the
    /// Win32 flavor reports as filtered.
    /// </summary>
    private static void AddScrollBars(GlueRuleExecutionState state,
      WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      // Add scrollbars to flavorElement
      var childHandles = Win32Flavor.GetChildWindowHandles(fpSpread.Wfe.Handle);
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
            state.AddElement(childFlavorElement);
          }
        }
      }
    }

    /// <summary>
    /// Fetches a cell's type names with one remote call and copies four string entries out of the
    /// returned dictionary, using an empty string for any missing key. A response that is not a
    /// Dictionary&lt;object, object&gt; leaves the default CellTypeInfo in place, and so does any
    /// exception, including one thrown by ToString on a null entry value. Callers therefore never
    /// get null.
    /// </summary>
    private static WinForms.CellTypeInfo
      TryGetCellTypeInfo(WinFormsFlavorElement wfe,
        Ranorex.Plugin.WinForms.MethodArgs methodArgs)
    {
      var cellTypeInfo =
        new Ranorex.Plugin.WinForms.CellTypeInfo();
      try
      {
        var response =
          wfe.InvokeRemotely(
            RemotelyInvokedMethods.FpSpread.GetCellTypeInfo, methodArgs) as
            Dictionary<object, object>;
        if (response != null)
        {
          cellTypeInfo = new Ranorex.Plugin.WinForms.CellTypeInfo()
          {
            TypeFullName = response.ContainsKey("TypeFullName")
              ? response["TypeFullName"].ToString()
              : string.Empty,
            TypeName = response.ContainsKey("TypeName")
              ? response["TypeName"].ToString()
              : string.Empty,
            EditTypeFullName = response.ContainsKey("EditTypeFullName")
              ? response["EditTypeFullName"].ToString()
              : string.Empty,
            ValueTypeFullName = response.ContainsKey("ValueTypeFullName")
              ? response["ValueTypeFullName"].ToString()
              : string.Empty
          };
        }
      }
      catch (Exception e)
      {
        logger.Debug(e,
          $"Failed to get cell type info for scope={methodArgs.Scope}");
      }

      return cellTypeInfo;
    }


    /// <summary>
    /// Each count helper reads one remote property and clamps it to MaxCellCount; for example, 75
    /// becomes 50 while 12 stays 12. A failed read returns 0, and negative values pass through
    /// unchanged.
    /// </summary>
    private static int GetDataRowsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var rowCount = fpSpread.GetRowCount();
      rowCount = rowCount <= MaxCellCount ? rowCount : MaxCellCount;

      return rowCount;
    }

    private static int GetDataColumnsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var columnCount = fpSpread.GetColumnCount();
      columnCount = columnCount <= MaxCellCount ? columnCount : MaxCellCount;

      return columnCount;
    }

    private static int GetRowHeaderRowsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var rowCount = fpSpread.GetRowHeaderRowsCount();
      rowCount = rowCount <= MaxCellCount ? rowCount : MaxCellCount;

      return rowCount;
    }

    private static int GetRowHeaderColumnsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var columnCount = fpSpread.GetRowHeaderColumnsCount();
      columnCount = columnCount <= MaxCellCount ? columnCount : MaxCellCount;

      return columnCount;
    }

    private static int GetColumnHeaderRowsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var rowCount = fpSpread.GetColumnHeaderRowsCount();
      rowCount = rowCount <= MaxCellCount ? rowCount : MaxCellCount;

      return rowCount;
    }

    private static int
      GetColumnHeaderColumnsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var columnCount = fpSpread.GetColumnHeaderColumnsCount();
      columnCount = columnCount <= MaxCellCount ? columnCount : MaxCellCount;

      return columnCount;
    }

    private static int
      GetColumnFooterRowsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var rowCount = fpSpread.GetColumnFooterRowsCount();
      rowCount = rowCount <= MaxCellCount ? rowCount : MaxCellCount;

      return rowCount;
    }

    private static int
      GetColumnFooterColumnsCount(WinFormsFpSpreadItemFlavorElement fpSpread)
    {
      var columnCount = fpSpread.GetColumnFooterColumnsCount();
      columnCount = columnCount <= MaxCellCount ? columnCount : MaxCellCount;

      return columnCount;
    }
  }
}
