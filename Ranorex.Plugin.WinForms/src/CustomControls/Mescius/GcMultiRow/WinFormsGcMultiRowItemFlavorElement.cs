/*
 * Represents the GcMultiRow control itself as a container element and turns the cell under a
 * screen point into a child cell element. Standard properties, attributes, actions and descriptors
 * are forwarded unchanged to the wrapped WinForms element. GetChildLineageFromPoint makes two
 * remote calls, a hit test followed by a cell type lookup, and builds a
 * WinFormsGcMultiRowCellItemFlavorElement from their results. Each count or row-header helper
 * wraps one remote call and turns a null result or any exception into 0 or false, logging the
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.WinForms.Mescius;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow;

/// <summary>
/// Item flavor element for the GrapeCity GcMultiRow custom control.
/// This flavor element represents the GcMultiRow control. It delegates most operations to
/// the winforms flavor element.
/// </summary>
internal class WinFormsGcMultiRowItemFlavorElement(WinFormsFlavorElement wfe)
    : WinFormsBaseFlavorElement(wfe.Handle, WinFormsFlavor.Instance.Name)
{
    public WinFormsFlavorElement Wfe { get; private set; } = wfe;
    public static string GcMultiRowTypeName = "GrapeCity.Win.MultiRow.GcMultiRow";

    public override bool Valid => Wfe.Valid;

    public override Rectangle ElementRectangle => Wfe.ElementRectangle;

    public override bool IsClientRectangle => Wfe.IsClientRectangle;

    public override bool Visible => Wfe.Visible;

    public override bool HasFocus => Wfe.HasFocus;

    public override bool Enabled => Wfe.Enabled;

    public override bool EnsureVisible()
    {
        return Wfe.EnsureVisible();
    }

    public override void Focus()
    {
        Wfe.Focus();
    }

    public override object GetAttributeValue(Element element, string name)
    {
        return Wfe.GetAttributeValue(element, name);
    }

    /// <summary>
    /// Returns a one-element lineage holding the hit cell, or null when the hit result is missing,
    /// has fewer than three entries or a null scope, or when any remote call or conversion throws.
    /// </summary>
    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
                                                                             out FindRefineMode refineMode)
    {
        refineMode = FindRefineMode.SearchHierarchy;
        try
        {
            // The hit test receives the screen X and Y and is read as [scope, row or section,
            // column or cell].
            object[] hitResult = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.HitTestCell, new object[] { screenLocation.X, screenLocation.Y }) as object[];

            if (hitResult == null || hitResult.Length < 3 || hitResult[0] == null)
                return null;

            string scope = hitResult[0].ToString();
            int rowOrSectionIndex = Convert.ToInt32(hitResult[1]);
            int cellOrColumnIndex = Convert.ToInt32(hitResult[2]);
            // A missing or wrongly typed result falls back to a default CellTypeInfo, so the cell
            // is still created; the cell element turns null type names into empty strings.
            var typeInfo = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetCellTypeInfo, new object[] { scope, rowOrSectionIndex, cellOrColumnIndex }) as CellTypeInfo
                ?? new CellTypeInfo();

            // Only the index pair that fits the scope is filled, and the other pair stays -1. For
            // example, ["data", 5, 1] gives row 5 and column 1 with section and cell -1, while
            // ["colheader", 0, 3] gives section 0 and cell 3 with row and column -1.
            int rowIndex = -1;
            int columnIndex = -1;
            int sectionIndex = -1;
            int cellIndex = -1;
            if (string.Equals(scope, WinFormsGcMultiRowCellItemFlavorElement.ScopeData, StringComparison.OrdinalIgnoreCase))
            {
                rowIndex = rowOrSectionIndex;
                columnIndex = cellOrColumnIndex;
            }
            else
            {
                sectionIndex = rowOrSectionIndex;
                cellIndex = cellOrColumnIndex;
            }

            var item = new WinFormsGcMultiRowCellItemFlavorElement(
                Wfe,
                scope,
                rowIndex,
                columnIndex,
                sectionIndex,
                cellIndex,
                typeInfo.TypeName,
                typeInfo.TypeFullName,
                typeInfo.EditTypeFullName,
                typeInfo.ValueTypeFullName);

            LinkedList<FlavorElement> result = [];
            result.AddFirst(item);
            return result;
        }
        catch
        {
            return null;
        }
    }

    public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                               out IList<ActionDescriptor> actions)
    {
        Wfe.GetDynamicDescriptors(out attributes, out actions);
    }

    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
        // Reports the Container role with WinForms and native window capabilities, whereas the
        // cells built in GetChildLineageFromPoint report the Cell role.
        capabilities = [WinFormsPlugin.WinFormsCapabilityName, "nativewindow"];
        preferredCap = null;
        role = Role.Container;
    }

    /// <summary>
    /// Actions and attribute writes go to the wrapped element unchanged; cell-level select and
    /// value writes are handled by the cell element.
    /// </summary>
    public override object InvokeAction(Element element, string name, object[] args)
    {
        return Wfe.InvokeAction(element, name, args);
    }

    public override void SetAttributeValue(Element element, string name, object value)
    {
        Wfe.SetAttributeValue(element, name, value);
    }

    // ---------------------------------------------------------------
    //  GcMultiRow-specific helpers
    // ---------------------------------------------------------------

    /// <summary>
    /// Gets the column count via remote invocation.
    /// </summary>
    public int GetColumnCount()
    {
        try
        {
            // A null result gives 0; a result that Convert.ToInt32 rejects throws inside the try
            // and also gives 0, logged as a warning.
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetColumnCount, null);
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            logger.Warn(ex, "GetColumnCount: Failed to get column count remotely for GcMultiRow.");
            return 0;
        }
    }

    /// <summary>
    /// Gets the row count via remote invocation.
    /// </summary>
    public int GetRowCount()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetRowCount, null);
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            logger.Warn(ex, "GetRowCount: Failed to get row count remotely for GcMultiRow.");
            return 0;
        }
    }

    /// <summary>
    /// Gets the number of column header sections.
    /// </summary>
    public int GetColumnHeaderSectionCount()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetColumnHeaderSectionCount, null);
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            // Section and cell count failures are logged at debug level, while row and column
            // count failures are logged as warnings.
            logger.Debug(ex, "GetColumnHeaderSectionCount failed");
            return 0;
        }
    }

    /// <summary>
    /// Gets the number of column footer sections.
    /// </summary>
    public int GetColumnFooterSectionCount()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetColumnFooterSectionCount, null);
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            logger.Debug(ex, "GetColumnFooterSectionCount failed");
            return 0;
        }
    }

    /// <summary>
    /// Gets the number of cells in a specific column header section.
    /// </summary>
    public int GetColumnHeaderCellCount(int sectionIndex)
    {
        try
        {
            // The section index is passed through without checks; any exception the remote side
            // raises for it returns 0.
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetColumnHeaderCellCount, new object[] { sectionIndex });
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            logger.Debug(ex, $"GetColumnHeaderCellCount({sectionIndex}) failed");
            return 0;
        }
    }

    /// <summary>
    /// Gets the number of cells in a specific column footer section.
    /// </summary>
    public int GetColumnFooterCellCount(int sectionIndex)
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetColumnFooterCellCount, new object[] { sectionIndex });
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            logger.Debug(ex, $"GetColumnFooterCellCount({sectionIndex}) failed");
            return 0;
        }
    }

    /// <summary>
    /// Whether the current MultiRow definition exposes a visible row header block.
    /// </summary>
    public bool HasRowHeaders()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.HasRowHeaders, null);
            // Null means no row headers; any other result goes through Convert.ToBoolean, so for
            // example the string "True" counts as true.
            return result != null && Convert.ToBoolean(result);
        }
        catch (Exception ex)
        {
            logger.Debug(ex, "HasRowHeaders check failed");
            return false;
        }
    }

    // ---------------------------------------------------------------
    //  Runtime token support
    // ---------------------------------------------------------------

    /// <summary>
    /// Overriding to provide the runtime token values array for GcMultiRowItem.
    /// </summary>
    protected override object[] GetRuntimeTokenValues()
    {
        // The token is the handle plus a fixed tag that differs from the cells'
        // "GcMultiRowCellItem" tag, so the control and its cells never share a token.
        return [Wfe.Handle, "GcMultiRowItem"];
    }

    // ---------------------------------------------------------------

    private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();
}
