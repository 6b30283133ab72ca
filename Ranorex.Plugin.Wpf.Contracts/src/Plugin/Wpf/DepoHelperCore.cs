namespace Ranorex.Plugin.Wpf
{
  /// <summary>
  /// Helper class for passing data to DepoMaker
  /// </summary>
  internal static class DepoHelperCore
  {
    /// <summary>
    /// Attribute name of RowIndex dependency property
    /// </summary>
    internal static readonly string RxRowIndexPropertyName = DepoMapCore.RanorexDependencyPropertyPrefix + "RowIndex";

    /// <summary>
    /// Attribute name of ColumnIndex dependency property
    /// </summary>
    internal static readonly string RxColumnIndexPropertyName = DepoMapCore.RanorexDependencyPropertyPrefix + "ColumnIndex";

    /// <summary>
    /// Attribute name of ItemIndex dependency property
    /// </summary>
    internal static readonly string RxItemIndexPropertyName = DepoMapCore.RanorexDependencyPropertyPrefix + "ItemIndex";    
  }
}
