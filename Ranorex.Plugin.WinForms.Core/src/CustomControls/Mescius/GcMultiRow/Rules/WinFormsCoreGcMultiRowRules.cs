/*
 * Two glue rules for a GrapeCity GcMultiRow control. WinFormsCoreGcMultiRowRule replaces a core
 * WinForms element with a GcMultiRow item element when an entry of its type lineage contains the
 * GcMultiRow type name. WinFormsCoreGcMultiRowChildrenRule takes such an item element and creates
 * cell elements for data cells, column header and footer cells, row headers and corner headers, in
 * that order. For each cell it asks the control remotely for a four-name type info array and
 * copies it into the new cell element. Every cell costs its own remote round trips, so large grids
 * mean many calls.
 */
using System;
using NLog;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.CustomControls.Mescius.GcMultiRow;
using Ranorex.Plugin.WinForms.Core;
using Ranorex.Plugin.WinForms.Mescius;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow.Rules
{
    /// <summary>
    /// Rule to represent the children of a GcMultiRow including data, column header,
    /// and column footer cells.
    /// </summary>
    internal class WinFormsCoreGcMultiRowChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Timeout for each GetCellTypeInfo remote call.
        /// </summary>
        public const int DefaultTimeout = 2000;

        /// <summary>
        /// Also matched as a substring of lineage entries by WinFormsCoreGcMultiRowRule.
        /// </summary>
        public const String GcMultiRowTypeName = "GrapeCity.Win.MultiRow.GcMultiRow";

        /// <summary>
        /// Uses Action.Create, in contrast to the Replace action of WinFormsCoreGcMultiRowRule.
        /// </summary>
        public WinFormsCoreGcMultiRowChildrenRule()
        : base(
            "winforms_gcmultirow_child",
            "Rule for GcMultiRow children controls.",
            WinFormsCoreFlavor.Instance.Name,
            WinFormsCoreFlavor.Instance.Name,
            Action.Create,
            new String[] { "winforms_core" },
            null)
        { }

        public override void Execute(GlueRuleExecutionState state)
        {
            // Only GcMultiRow item elements are handled; any other source adds nothing.
            var gcMultiRow = state.SourceFlavorElement as WinFormsCoreGcMultiRowItemFlavorElement;
            if (gcMultiRow == null)
                return;

            // This sequence fixes the order in which cells are added: data, column headers, column
            // footers, row headers, corner headers.
            AddDataCells(state, gcMultiRow);
            AddColumnHeaderCells(state, gcMultiRow);
            AddColumnFooterCells(state, gcMultiRow);
            AddRowHeaderCells(state, gcMultiRow);
            AddCornerHeaderCells(state, gcMultiRow);
        }

        private static void AddDataCells(GlueRuleExecutionState state, WinFormsCoreGcMultiRowItemFlavorElement gcMultiRow)
        {
            var columnCount = gcMultiRow.GetColumnCount();
            var rowCount = gcMultiRow.GetRowCount();

            if (columnCount <= 0 || rowCount <= 0)
            {
                return;
            }

            // Column-major: with 2 columns and 3 rows the cells are added as (row 0, col 0),
            // (1,0), (2,0), then (0,1), (1,1), (2,1). Each cell makes two remote calls in
            // TryGetCellTypeInfo, so 1000 cells cost 2000 calls.
            for (var col = 0; col < columnCount; col++)
            {
                for (var row = 0; row < rowCount; row++)
                {
                    // The cell is added even when the lookup fails and returns the default
                    // CellTypeInfo.
                    var cellTypeInfo = TryGetCellTypeInfo(gcMultiRow.Wfe, new object[] { "data", row, col });
                    // Data cells fill row and column and leave the two section slots at -1.
                    var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                        gcMultiRow.Wfe,
                        "data",
                        row, col, -1, -1,
                        cellTypeInfo.TypeName, cellTypeInfo.TypeFullName,
                        cellTypeInfo.EditTypeFullName, cellTypeInfo.ValueTypeFullName);
                    state.AddElement(cell);
                }
            }
        }

        private static void AddColumnHeaderCells(GlueRuleExecutionState state, WinFormsCoreGcMultiRowItemFlavorElement gcMultiRow)
        {
            var colHeaderCount = gcMultiRow.GetColumnHeaderSectionCount();
            if (colHeaderCount <= 0)
            {
                return;
            }

            // Each section reports its own cell count, and sections with none are skipped.
            for (var section = 0; section < colHeaderCount; section++)
            {
                var cellCount = gcMultiRow.GetColumnHeaderCellCount(section);
                if (cellCount <= 0)
                {
                    continue;
                }

                for (var cellIdx = 0; cellIdx < cellCount; cellIdx++)
                {
                    var cellTypeInfo = TryGetCellTypeInfo(gcMultiRow.Wfe, new object[] { "colheader", section, cellIdx });
                    // Header cells are addressed by section and cell index, with -1 in the row and
                    // column slots.
                    var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                        gcMultiRow.Wfe,
                        "colheader",
                        -1, -1,
                        section, cellIdx,
                        cellTypeInfo.TypeName, cellTypeInfo.TypeFullName,
                        cellTypeInfo.EditTypeFullName, cellTypeInfo.ValueTypeFullName);
                    state.AddElement(cell);
                }
            }
        }

        private static void AddColumnFooterCells(GlueRuleExecutionState state, WinFormsCoreGcMultiRowItemFlavorElement gcMultiRow)
        {
            var footerSectionCount = gcMultiRow.GetColumnFooterSectionCount();
            if (footerSectionCount <= 0)
            {
                return;
            }

            // Same layout as the column headers, under the "colfooter" scope.
            for (var section = 0; section < footerSectionCount; section++)
            {
                var cellCount = gcMultiRow.GetColumnFooterCellCount(section);
                if (cellCount <= 0)
                {
                    continue;
                }

                for (var cellIdx = 0; cellIdx < cellCount; cellIdx++)
                {
                    var cellTypeInfo = TryGetCellTypeInfo(gcMultiRow.Wfe, new object[] { "colfooter", section, cellIdx });
                    var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                        gcMultiRow.Wfe,
                        "colfooter",
                        -1, -1,
                        section, cellIdx,
                        cellTypeInfo.TypeName, cellTypeInfo.TypeFullName,
                        cellTypeInfo.EditTypeFullName, cellTypeInfo.ValueTypeFullName);
                    state.AddElement(cell);
                }
            }
        }

        private static void AddRowHeaderCells(GlueRuleExecutionState state, WinFormsCoreGcMultiRowItemFlavorElement gcMultiRow)
        {
            var rowCount = gcMultiRow.GetRowCount();
            if (rowCount <= 0)
            {
                return;
            }

            // Row count is checked first, so a grid with no rows needs no visibility call.
            if (!gcMultiRow.HasRowHeaders())
            {
                return;
            }

            for (var rowIdx = 0; rowIdx < rowCount; rowIdx++)
            {
                var cellTypeInfo = TryGetCellTypeInfo(gcMultiRow.Wfe, new object[] { "rowheader", rowIdx, 0 });
                // Unlike data and column header cells, a row whose type name cannot be resolved is
                // skipped, so a failed lookup leaves that row without a header element.
                if (string.IsNullOrEmpty(cellTypeInfo.TypeName))
                {
                    continue;
                }

                // Row header cells fill the row slot and put 0 in the last index slot.
                var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                    gcMultiRow.Wfe,
                    "rowheader",
                    rowIdx, -1, -1, 0,
                    cellTypeInfo.TypeName, cellTypeInfo.TypeFullName,
                    cellTypeInfo.EditTypeFullName, cellTypeInfo.ValueTypeFullName);
                state.AddElement(cell);
            }
        }

        private static void AddCornerHeaderCells(GlueRuleExecutionState state, WinFormsCoreGcMultiRowItemFlavorElement gcMultiRow)
        {
            // One corner header is tried per column header section, and only when row headers are
            // shown.
            var colHeaderCount = gcMultiRow.GetColumnHeaderSectionCount();
            if (colHeaderCount <= 0)
            {
                return;
            }

            if (!gcMultiRow.HasRowHeaders())
            {
                return;
            }

            for (var section = 0; section < colHeaderCount; section++)
            {
                var cellTypeInfo = TryGetCellTypeInfo(gcMultiRow.Wfe, new object[] { "cornerheader", section, 0 });
                if (string.IsNullOrEmpty(cellTypeInfo.TypeName))
                {
                    continue;
                }

                var cell = new WinFormsCoreGcMultiRowCellItemFlavorElement(
                    gcMultiRow.Wfe,
                    "cornerheader",
                    -1, -1, section, 0,
                    cellTypeInfo.TypeName, cellTypeInfo.TypeFullName,
                    cellTypeInfo.EditTypeFullName, cellTypeInfo.ValueTypeFullName);
                state.AddElement(cell);
            }
        }

        private static CellTypeInfo TryGetCellTypeInfo(WinFormsCoreFlavorElement wfe, object[] inputData)
        {
            var result = new CellTypeInfo();
            try
            {
                // Same two-step pattern as the cell elements: the assembly lookup result is the
                // second argument of InvokeRemotely.
                var processId = WinFormsCoreUtil.GetTaskResultOrThrow<string>(wfe.Proxy.GetControlAssembly(wfe.Handle), null);
                var rawResult = WinFormsCoreUtil.GetTaskResultOrThrow<object>(
                    wfe.Proxy
                    .InvokeRemotely(
                        wfe.Handle,
                        processId,
                        GcMultiRowTypeName,
                        "GetCellTypeInfo",
                        inputData,
                        DefaultTimeout),
                    null);

                if (rawResult == null)
                {
                    return result;
                }

                // Tries object[] first, then any Array, so arrays of other element types are
                // accepted too.
                Array parts = rawResult as object[];
                if (parts == null)
                {
                    parts = rawResult as Array;
                }
                if (parts != null)
                {
                    // Fewer than four entries leaves the default CellTypeInfo; null entries become
                    // empty strings.
                    if (parts.Length >= 4)
                    {
                        result.TypeName = parts.GetValue(0) != null ? parts.GetValue(0).ToString() : string.Empty;
                        result.TypeFullName = parts.GetValue(1) != null ? parts.GetValue(1).ToString() : string.Empty;
                        result.EditTypeFullName = parts.GetValue(2) != null ? parts.GetValue(2).ToString() : string.Empty;
                        result.ValueTypeFullName = parts.GetValue(3) != null ? parts.GetValue(3).ToString() : string.Empty;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // The scope string, such as "rowheader", is the first input element; failures are
                // logged at Debug level only.
                var scope = inputData != null && inputData.Length > 0
                    ? inputData[0]?.ToString()
                    : "unknown";
                logger.Debug(ex, $"Failed to get cell type info for scope={scope}");
            }

            return result;
        }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// Rule for GcMultiRow (GrapeCity) control.
    /// </summary>
    internal class WinFormsCoreGcMultiRowRule : LineageGlueRule
    {
        /// <summary>
        /// Uses Action.Replace: the matched core element gives way to the item element type that
        /// WinFormsCoreGcMultiRowChildrenRule handles.
        /// </summary>
        public WinFormsCoreGcMultiRowRule()
        : base(
            "winforms_gcmultirow",
            "Rule for GcMultiRow (GrapeCity) controls.",
            WinFormsCoreFlavor.Instance.Name,
            WinFormsCoreFlavor.Instance.Name,
            Action.Replace,
            new String[] { "winforms_core" },
            null)
        { }

        public override void Execute(GlueRuleExecutionState state)
        {
            var coreElement = state.SourceFlavorElement as WinFormsCoreFlavorElement;
            if (coreElement != null)
            {
                // Reading FullTypeLineage may call the proxy. Any entry that contains the
                // GcMultiRow type name as an ordinal substring matches, so an assembly-qualified
                // entry counts too.
                foreach (var fulltype in coreElement.FullTypeLineage)
                {
                    if (fulltype != null && fulltype.IndexOf(WinFormsCoreGcMultiRowChildrenRule.GcMultiRowTypeName, StringComparison.Ordinal) >= 0)
                    {
                        // The first match ends the search, so at most one item element is added.
                        var multiRow = new WinFormsCoreGcMultiRowItemFlavorElement(coreElement);
                        state.AddElement(multiRow);
                        return;
                    }
                }
            }
        }
    }
}
