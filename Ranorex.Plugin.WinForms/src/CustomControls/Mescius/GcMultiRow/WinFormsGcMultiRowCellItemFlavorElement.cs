/*
 * Represents one GcMultiRow cell as a Ranorex child element, identified by a scope plus a pair of
 * indices. Its value, bounds and selection are handled through remote calls on the owning WinForms
 * element, while validity, visibility, enablement and focus come straight from that element. The
 * constructor normalizes the scope and turns null type names into empty strings, so every field is
 * fixed for the element's life. BuildDataObject converts scope and indices into the argument array
 * that GetCellValue, SetCellValue, GetRectangle and SelectCell send to the remote side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.Mescius.GcMultiRow;

/// <summary>
/// Child flavour element for GcMultiRow cells. Delegates all operations
/// to the WinForms plugin via remote invocation primitives.
/// </summary>
public class WinFormsGcMultiRowCellItemFlavorElement(
    WinFormsFlavorElement wfe,
    string scope,
    int rowIndex,
    int columnIndex,
    int sectionIndex,
    int cellIndex,
    string cellTypeName,
    string cellTypeFullName,
    string editTypeFullName,
    string valueTypeFullName)
    : FlavorElement(WinFormsFlavor.Instance.Name)
{
    /// <summary>
    /// Allowed scope values; because NormalizeScope maps any other input to ScopeData, the rest of
    /// the class can compare scope against these lowercase constants with plain equality.
    /// </summary>
    public const string ScopeData = "data";
    public const string ScopeColumnHeader = "colheader";
    public const string ScopeColumnFooter = "colfooter";
    public const string ScopeRowHeader = "rowheader";
    public const string ScopeCornerHeader = "cornerheader";

    private readonly WinFormsFlavorElement wfe = wfe;
    private readonly string scope = NormalizeScope(scope);
    private readonly int rowIndex = rowIndex;
    private readonly int columnIndex = columnIndex;
    private readonly int sectionIndex = sectionIndex;
    private readonly int cellIndex = cellIndex;
    /// <summary>
    /// Null type names are stored as empty strings, so IsCellCheckbox, NormalizeCellType and the
    /// name attribute never work on null.
    /// </summary>
    private readonly string cellTypeName = cellTypeName ?? string.Empty;
    private readonly string cellTypeFullName = cellTypeFullName ?? string.Empty;
    private readonly string editTypeFullName = editTypeFullName ?? string.Empty;
    private readonly string valueTypeFullName = valueTypeFullName ?? string.Empty;

    /// <summary>
    /// Null or empty input gives ScopeData; otherwise the input is trimmed and lowercased, e.g. "
    /// ColHeader " becomes "colheader", and anything not in the five constants also becomes
    /// ScopeData.
    /// </summary>
    private static string NormalizeScope(string scope)
    {
        if (string.IsNullOrEmpty(scope))
            return ScopeData;

        var normalized = scope.Trim().ToLowerInvariant();
        if (normalized is ScopeData or ScopeColumnHeader or ScopeColumnFooter or ScopeRowHeader or ScopeCornerHeader)
            return normalized;

        return ScopeData;
    }

    [CLSCompliant(false)]
    public WinFormsFlavorElement Wfe => wfe;

    public override bool Valid => Wfe.Valid;

    public override bool Visible => Wfe.Visible;

    public override bool Enabled => Wfe.Enabled;

    public override bool HasFocus => Wfe.HasFocus;

    public override bool IsClientRectangle => false;

    /// <summary>
    /// The bounds are whatever the remote cell rectangle call returns, or Rectangle.Empty when that
    /// call fails or returns something that is not a Rectangle.
    /// </summary>
    public override Rectangle ElementRectangle => GetRectangle();

    public override bool EnsureVisible()
    {
        return Wfe.EnsureVisible();
    }

    public override void Focus()
    {
        Wfe.Focus();
    }

    public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
        role = Role.Cell;
        capabilities = [];
        preferredCap = null;
    }

    /// <summary>
    /// Names are matched case-sensitively against lowercase keys, and unknown names return null.
    /// The index attributes return the stored values, so the pair that does not fit the scope reads
    /// as -1 when the cell came from a hit test.
    /// </summary>
    public override object GetAttributeValue(Element element, string name)
    {
        switch (name)
        {
            case "scope":
                return scope;
            case "columnindex":
                return columnIndex;
            case "rowindex":
                return rowIndex;
            case "sectionindex":
                return sectionIndex;
            case "cellindex":
                return cellIndex;
            // Both names read the live value remotely on every call; a failed call or a null
            // result reads as an empty string.
            case "value" or "text":
                return GetCellValue();
            case "name":
                // Data cells are named by row and column, other scopes by section and cell, e.g.
                // row 3 column 2 gives "r3c2" and section 0 cell 4 gives "s0i4".
                var prefix = string.Equals(scope, ScopeData, StringComparison.OrdinalIgnoreCase)
                    ? $"r{rowIndex}c{columnIndex}"
                    : $"s{sectionIndex}i{cellIndex}";

                var value = GetCellValue();
                var valueText = value?.ToString() ?? string.Empty;

                // Long values are cut to 80 characters plus an ellipsis, so a 100-character value
                // contributes 81 characters after the prefix.
                if (valueText.Length > 80)
                    valueText = valueText.Substring(0, 80) + "…";

                // An empty value falls back to the cell type name, e.g. "r3c2:TextBoxCell"; with
                // no type name either, the result is just "r3c2:".
                if (valueText.Length == 0)
                {
                    var ctype = GetCellTypeName();
                    if (!string.IsNullOrEmpty(ctype))
                        return prefix + ":" + ctype;
                }

                return prefix + ":" + valueText;
            case "celltypename":
                return cellTypeName;
            case "celltypefullname":
                return cellTypeFullName;
            case "celltype":
                // Lowercased type name without a trailing "Cell", e.g. "CheckBoxCell" gives
                // "checkbox".
                return NormalizeCellType(cellTypeName);
            case "edittype":
                return editTypeFullName;
            case "valuetype":
                return valueTypeFullName;
            case "isheader":
                // Since scope is always one of the five constants, exactly one of these five flags
                // is true for any cell.
                return scope == ScopeColumnHeader;
            case "isfooter":
                return scope == ScopeColumnFooter;
            case "isrowheader":
                return scope == ScopeRowHeader;
            case "iscornerheader":
                return scope == ScopeCornerHeader;
            case "isdata":
                return scope == ScopeData;
            default:
                return null;
        }
    }

    /// <summary>
    /// Only text, value and selected can be written; other names are ignored. Writing selected
    /// activates the cell whatever value is passed.
    /// </summary>
    public override void SetAttributeValue(Element element, string name, object value)
    {
        if (name.Equals("text", StringComparison.InvariantCultureIgnoreCase) ||
            name.Equals("value", StringComparison.CurrentCultureIgnoreCase))
        {
            SetCellValue(name, value);
        }
        else if (string.Equals(name, "selected", StringComparison.InvariantCultureIgnoreCase))
        {
            SelectCell();
        }
    }

    /// <summary>
    /// For select, a checkbox cell is toggled first: a current value that prints as "True" in any
    /// case is set to false, and anything else, including the empty string from a failed read, is
    /// set to true. The method then activates the cell and returns whether that worked; other
    /// action names return null.
    /// </summary>
    public override object InvokeAction(Element element, string name, object[] args)
    {
        if (name == "select")
        {
            if (IsCellCheckbox)
            {
                var nextValue = GetCellValue();
                SetCellValue("value", !string.Equals(Convert.ToString(nextValue), bool.TrueString, StringComparison.OrdinalIgnoreCase));
            }

            return SelectCell();
        }

        return null;
    }

    public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
    {
        refineMode = FindRefineMode.SearchHierarchy;
        return null;
    }

    /// <summary>
    /// The token holds the control handle, a fixed tag, the scope and all four indices, so two
    /// cells differ in token whenever any one of these differs.
    /// </summary>
    protected override object[] GetRuntimeTokenValues()
    {
        return [Wfe.Handle, "GcMultiRowCellItem", scope, rowIndex, columnIndex, sectionIndex, cellIndex];
    }

    /// <summary>
    /// The suffix match ignores case, so any type name ending in CheckBoxCell is treated as a
    /// checkbox.
    /// </summary>
    private bool IsCellCheckbox => cellTypeName.EndsWith("CheckBoxCell", StringComparison.InvariantCultureIgnoreCase);

    private static string NormalizeCellType(string cellTypeName)
    {
        if (string.IsNullOrEmpty(cellTypeName))
            return string.Empty;

        var normalized = cellTypeName;
        // This suffix check is case-sensitive; a name of exactly "Cell" becomes an empty string.
        if (normalized.EndsWith("Cell", StringComparison.Ordinal))
            normalized = normalized.Substring(0, normalized.Length - 4);

        return normalized.ToLowerInvariant();
    }

    /// <summary>
    /// Builds the [scope, first, second] triple that identifies the cell remotely: data sends row
    /// and column, column header and footer send section and cell, row header sends the row with 0,
    /// and corner header sends the section with 0.
    /// </summary>
    private object[] BuildDataObject()
    {
        object[] dataObject;
        switch (scope)
        {
            case ScopeData:
                dataObject =
                [
                    ScopeData,
                    rowIndex,
                    columnIndex
                ];
                break;
            case ScopeColumnHeader:
                dataObject =
                [
                    ScopeColumnHeader,
                    sectionIndex,
                    cellIndex
                ];
                break;
            case ScopeColumnFooter:
                dataObject =
                [
                    ScopeColumnFooter,
                    sectionIndex,
                    cellIndex
                ];
                break;
            case ScopeRowHeader:
                dataObject =
                [
                    ScopeRowHeader,
                    rowIndex,
                    0
                ];
                break;
            case ScopeCornerHeader:
                dataObject =
                [
                    ScopeCornerHeader,
                    sectionIndex,
                    0
                ];
                break;
            default:
                dataObject =
                [
                    ScopeData,
                    rowIndex,
                    columnIndex
                ];
                break;
        }

        return dataObject;
    }

    private object GetCellValue()
    {
        try
        {
            // Exceptions and null results both become an empty string, so callers such as the name
            // attribute never receive null.
            return Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetCellValue, BuildDataObject()) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private void SetCellValue(string name, object value)
    {
        // Appends the attribute name and the new value to the cell triple, e.g. ["data", 3, 2,
        // "value", true]. This call has no try/catch, so remote failures reach the caller.
        object[] dataObject = [..BuildDataObject(), name, value];

        wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.SetCellValue, dataObject);
    }

    private Rectangle GetRectangle()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.GetCellScreenRectangle, BuildDataObject());
            return result is Rectangle rectangle ? rectangle : Rectangle.Empty;
        }
        catch
        {
            return Rectangle.Empty;
        }
    }

    private bool SelectCell()
    {
        try
        {
            var result = Wfe.InvokeRemotely(RemotelyInvokedMethods.GcMultiRow.SetActiveCell, BuildDataObject());
            // Only a boxed true counts as success; null, false, any other type and exceptions all
            // give false.
            return result is true;
        }
        catch
        {
            return false;
        }
    }

    private string GetCellTypeName()
    {
        return cellTypeName ?? string.Empty;
    }
}
