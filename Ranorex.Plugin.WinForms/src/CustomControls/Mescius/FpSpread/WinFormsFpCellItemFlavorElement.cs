/*
 * Represents spread cells and the spread control itself as flavor elements. The spread element
 * wraps the control's WinForms element and forwards nearly all queries and actions to it. It also
 * reads sheet dimensions and header visibility as dotted property paths on the active sheet, which
 * the children rule uses to build cells. Each cell element shares that same WinForms element and
 * takes its validity, visibility, focus and enabled state from it. Value, rectangle and selection
 * work goes through remote invocations addressed by scope and scope-relative indices, and every
 * remote failure is caught and logged, with a fallback value returned instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods;
using Role = Ranorex.Core.Role;
using Point = System.Drawing.Point;

namespace Ranorex.Plugin.CustomControls.Mescius.FpSpread
{
  /// <summary>
  /// A flavor element used to represent a FpCell or the FpSpread control.
  /// </summary>
  public class WinFormsFpCellItemFlavorElement : FlavorElement
  {
    /// <summary>
    /// Default timeout of 2 seconds.
    /// </summary>
    public const int defaultTimeout = 2000;

    /// <summary>
    /// Full qualified type name of the .NET Farpoint Win class.
    /// </summary>
    public const string spreadViewTypeName = "FarPoint.Win.Spread.SpreadView";

    /// <summary>
    /// The shared control element; every property and remote call of the cell goes through it.
    /// </summary>
    private WinFormsFlavorElement wfe;
    /// <summary>
    /// Scope and the two scope indices below address the cell in every remote call. By contrast,
    /// rowIndex and columnIndex are only reported through attributes and the runtime token.
    /// </summary>
    private WinForms.ScopeType Scope;
    private int scopeRowIndex;
    private int scopeColumnIndex;
    private int rowIndex;
    private int columnIndex;
    /// <summary>
    /// Type names fetched when the cell was built; only TypeName is read here, to detect check box
    /// cells.
    /// </summary>
    private WinForms.CellTypeInfo cellTypeInfo;

    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    [CLSCompliant(false)]
    public WinFormsFlavorElement Wfe
    {
      get { return wfe; }
    }

    /// <inheritdoc/>
    public override bool Valid { get { return Wfe.Valid; } }

    /// <inheritdoc/>
    public override Rectangle ElementRectangle { get { return GetRectangle(); } }

    /// <inheritdoc/>
    public override bool IsClientRectangle { get { return true; } }

    /// <inheritdoc/>
    public override bool Visible { get { return Wfe.Visible; } }

    /// <inheritdoc/>
    public override bool HasFocus { get { return Wfe.HasFocus; } }

    /// <inheritdoc/>
    public override bool Enabled { get { return Wfe.Enabled; } }

    /// <summary>
    /// True when the cell type name ends with CheckBoxCellType, ignoring case, so a name such as
    /// MyCheckBoxCellType also counts.
    /// </summary>
    private bool IsCellCheckbox
    {
      get
      {
        return cellTypeInfo.TypeName.EndsWith("CheckBoxCellType",
          StringComparison.InvariantCultureIgnoreCase);
      }
    }

    /// <inheritdoc/>
    public override bool EnsureVisible()
    {
      return Wfe.EnsureVisible();
    }

    /// <inheritdoc/>
    public override void Focus()
    {
      Wfe.Focus();
    }

    /// <inheritdoc/>
    public override object GetAttributeValue(Element element, string name)
    {
      // Attribute names are matched case-sensitively here, unlike in SetAttributeValue. Any other
      // name yields null, and isheader is false for every cell, header scopes included.
      switch (name)
      {
        case "columnindex":
          return columnIndex;
        case "rowindex":
          return rowIndex;
        case "text":
          return GetCellValue();
        case "isheader":
          return false;
      }

      return null;
    }

    /// <inheritdoc/>
    public override LinkedList<FlavorElement> GetChildLineageFromPoint(
      Point screenLocation, out FindRefineMode refineMode)
    {
      // Cells are leaves: no child lineage is returned and the search continues with the next
      // rule.
      refineMode = FindRefineMode.ContinueWithNextRule;

      return null; // no children
    }

    /// <inheritdoc/>
    public override void GetElementCapabilities(
      Element parent, out Role role, out string[] capabilities,
      out string preferredCap)
    {
      capabilities = Array.Empty<string>();
      preferredCap = null;
      role = Role.Cell;
    }

    /// <inheritdoc/>
    public override object InvokeAction(Element element, string name, object[] args)
    {
      // Only the select action does anything: it makes the cell active and, for check box cells,
      // writes the inverted value. The toggle runs whether or not selection succeeded. A current
      // value of True writes false, while False, an empty string or null writes true. The return
      // value is always null.
      if (name == "select")
      {
        SelectCell();
        if (IsCellCheckbox)
        {
          var value = GetCellValue();
          // GetCellValue returns the cell's text, or an empty string on failure; anything but
          // "True" counts as unchecked.
          SetCellValue("value", !string.Equals(Convert.ToString(value), bool.TrueString, StringComparison.OrdinalIgnoreCase));
        }
      }

      return null;
    }

    /// <inheritdoc/>
    public override void SetAttributeValue(Element element, string name, object value)
    {
      // Text and value writes pass the attribute name through to the remote setter unchanged.
      // Selected ignores the given value, so setting it to false still selects the cell; other
      // names are ignored.
      if (string.Equals(name, "text", StringComparison.InvariantCultureIgnoreCase) ||
          string.Equals(name, "value", StringComparison.InvariantCultureIgnoreCase))
      {
        SetCellValue(name, value);
      }
      else if (string.Equals(name, "selected", StringComparison.InvariantCultureIgnoreCase))
      {
        SelectCell();
      }
    }

    /// <summary>
    /// Identifies the cell by the control's window handle, a fixed tag, and its column and row
    /// indices, in that order.
    /// </summary>
    protected override object[] GetRuntimeTokenValues()
    {
      return new object[]
               { Wfe.Handle, "FpSpreadCellItem", columnIndex, rowIndex};
    }

    /// <summary>
    /// Returns whatever the remote GetCellValue call yields, unconverted. On any exception it logs
    /// a warning and returns an empty string.
    /// </summary>
    private object GetCellValue()
    {
      try
      {
        return Wfe.InvokeRemotely(RemotelyInvokedMethods.FpSpread.GetCellValue, new
          WinForms.MethodArgs
          {
            Scope = Scope,
            RowIndex = scopeRowIndex,
            ColumnIndex = scopeColumnIndex
          });
      }
      catch (Exception e)
      {
        logger.Warn(e, "Failed to get cell value remotely.");
        return string.Empty;
      }
    }

    /// <summary>
    /// Sends name and value in one remote call. Failures are logged and not rethrown, so callers
    /// cannot tell whether the write took effect.
    /// </summary>
    private void SetCellValue(string name, object value)
    {
      try
      {
        Wfe.InvokeRemotely(RemotelyInvokedMethods.FpSpread.SetCellValue,
          new SetCellValueMethodArgs()
          {
            Scope = Scope,
            RowIndex = scopeRowIndex,
            ColumnIndex = scopeColumnIndex,
            Name = name,
            Value = value
          });
      }
      catch (Exception e)
      {
        logger.Warn(e, "Failed to set cell value remotely.");
      }
    }

    /// <summary>
    /// Asks for the cell bounds in the first row and column pane. A null or non-Rectangle reply
    /// makes the cast throw, which, like any remote failure, yields an empty rectangle.
    /// </summary>
    private Rectangle GetRectangle()
    {
      try
      {
        return (Rectangle)Wfe.InvokeRemotely(
          RemotelyInvokedMethods.FpSpread.GetCellRectangle, new GetCellRectangleMethodArgs()
          {
            Scope = this.Scope,
            ActiveRowPane = 0,
            ActiveColumnPane = 0,
            RowIndex = this.scopeRowIndex,
            ColumnIndex = this.scopeColumnIndex
          });
      }
      catch (Exception e)
      {
        logger.Warn(e, "Failed to get cell rectangle remotely.");
        return new Rectangle();
      }
    }

    /// <summary>
    /// Makes the cell the active cell remotely and returns the remote boolean result. If the call
    /// or the cast fails it returns false, and the exception itself is not logged.
    /// </summary>
    private bool SelectCell()
    {
      try
      {
        return (bool)Wfe.InvokeRemotely(
          RemotelyInvokedMethods.FpSpread.SetActiveCell,
          new WinForms.MethodArgs()
          {
            Scope = this.Scope,
            RowIndex = this.scopeRowIndex,
            ColumnIndex = this.scopeColumnIndex,
          });
      }
      catch (Exception)
      {
        logger.Warn("Failed to select cell remotely.");
      }

      return false;
    }
  }

  /// <summary>
  /// A FpSpreadItem flavor element.
  /// </summary>
  public class WinFormsFpSpreadItemFlavorElement : WinFormsBaseFlavorElement
  {
    public static string FarPointSpreadTypeName = "FarPoint.Win.Spread.FpSpread";
    /// <summary>
    /// These flags are passed with every property path read by GetRemoteProperty.
    /// </summary>
    private static BindingFlags
      bindingFlagsStaticPublicInstance = BindingFlags.Public | BindingFlags.Static |
                                         BindingFlags.Instance;

    public WinFormsFlavorElement Wfe { get; private set; }

    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Uses the wrapped element's window handle and the WinForms flavor name, and keeps the wrapped
    /// element for delegation.
    /// </summary>
    public WinFormsFpSpreadItemFlavorElement(WinFormsFlavorElement wfe)
      : base(wfe.Handle, WinFormsFlavor.Instance.Name)
    {
      Wfe = wfe;
    }

    /// <inheritdoc/>
    public override bool Valid
    {
      get { return Wfe.Valid; }
    }

    /// <inheritdoc/>
    public override Rectangle ElementRectangle
    {
      get { return Wfe.ElementRectangle; }
    }

    /// <inheritdoc/>
    public override bool IsClientRectangle
    {
      get { return Wfe.IsClientRectangle; }
    }

    /// <inheritdoc/>
    public override bool Visible { get { return Wfe.Visible; } }

    /// <inheritdoc/>
    public override bool HasFocus { get { return Wfe.HasFocus; } }

    /// <inheritdoc/>
    public override bool Enabled { get { return Wfe.Enabled; } }

    /// <inheritdoc/>
    public override bool EnsureVisible()
    {
      return Wfe.EnsureVisible();
    }

    /// <inheritdoc/>
    public override void Focus()
    {
      Wfe.Focus();
    }

    /// <inheritdoc/>
    public override object GetAttributeValue(Element element, string name)
    {
      return Wfe.GetAttributeValue(element, name);
    }

    /// <inheritdoc/>
    public override LinkedList<FlavorElement> GetChildLineageFromPoint(
      Point screenLocation, out FindRefineMode refineMode)
    {
      refineMode = FindRefineMode.ContinueWithNextRule;

      return null; // no children
    }

    /// <inheritdoc/>
    public override void GetDynamicDescriptors(
      out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
    {
      Wfe.GetDynamicDescriptors(out attributes, out actions);
    }

    /// <inheritdoc/>
    public override void GetElementCapabilities(
      Element parent, out Role role, out string[] capabilities, out string preferredCap)
    {
      // Exposed as a Table with the WinForms and native window capabilities, unlike cells, which
      // have none.
      capabilities = new[]
                       { WinFormsPlugin.WinFormsCapabilityName, "nativewindow" };
      preferredCap = null;
      role = Role.Table;
    }

    /// <inheritdoc/>
    public override object InvokeAction(Element element, string name, object[] args)
    {
      return Wfe.InvokeAction(element, name, args);
    }

    /// <inheritdoc/>
    public override void SetAttributeValue(Element element, string name, object value)
    {
      Wfe.SetAttributeValue(element, name, value);
    }

    /// <summary>
    /// All counts and visibility flags are read from the active sheet only, one remote property
    /// read per call. The children rule calls several of these more than once.
    /// </summary>
    public int GetRowCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.RowCount");
    }

    public int GetColumnCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.ColumnCount");
    }

    public int GetRowHeaderRowsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.RowHeader.Rows.Count");
    }

    public int GetRowHeaderColumnsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.RowHeader.Columns.Count");
    }

    public int GetColumnHeaderRowsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.ColumnHeader.Rows.Count");
    }

    public int GetColumnHeaderColumnsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.ColumnHeader.Columns.Count");
    }

    public int GetColumnFooterRowsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.ColumnFooter.Rows.Count");
    }

    public int GetColumnFooterColumnsCount()
    {
      return GetRemoteProperty<int>("ActiveSheet.ColumnFooter.Columns.Count");
    }

    public bool HasRowHeaders()
    {
      return GetRemoteProperty<bool>("ActiveSheet.RowHeaderVisible");
    }

    public bool HasColumnHeaders()
    {
      return GetRemoteProperty<bool>("ActiveSheet.ColumnHeaderVisible");
    }

    public bool HasColumnFooters()
    {
      return GetRemoteProperty<bool>("ActiveSheet.ColumnFooterVisible");
    }

    protected override object[] GetRuntimeTokenValues()
    {
      return new object[] { Wfe.Handle, "FpSpreadItem" };
    }

    /// <summary>
    /// Reads a property path through the wrapped element and unboxes it to T. A null result gives
    /// default(T). An exception is logged and also gives default(T); this includes an invalid cast,
    /// such as a boxed long read as int. Counts therefore fall back to 0 and flags to false.
    /// </summary>
    private T GetRemoteProperty<T>(string propertyName)
    {
      try
      {
        var val = Wfe.GetPropertyValue(bindingFlagsStaticPublicInstance, propertyName);
        return val == null ? default : (T)val;
      }
      catch (Exception e)
      {
        logger.Warn(e, "Failed to get " + propertyName + " remotely.");
        return default;
      }
    }
  }
}
