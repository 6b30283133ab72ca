namespace Ranorex.Plugin
{
  /// <summary>
  /// Selects which trees (native WPF and/or UI Automation) are built for WPF applications.
  /// </summary>
  public enum WpfTreeSelection
  {
    /// <summary>Only the UI Automation tree; the native WPF plug-in is off.</summary>
    UiaOnly,
    /// <summary>Only the native WPF tree.</summary>
    WpfOnly,
    /// <summary>Both trees; WPF elements are returned for tracking.</summary>
    WpfPreferred,
    /// <summary>Both trees; UIA elements are returned for tracking.</summary>
    UiaPreferred,
    /// <summary>Only the improved native WPF tree.</summary>
    WpfImproved,
    /// <summary>Both improved trees; WPF elements are returned for tracking.</summary>
    WpfImprovedPreferred,
    /// <summary>Both improved trees; UIA elements are returned for tracking.</summary>
    UiaPreferred_WithWpfImproved,
    /// <summary>The UIA tree beside the improved WPF tree; UIA elements are returned for tracking.</summary>
    UiaPreferred_WpfImproved,
    /// <summary>The improved WPF tree with the classic one kept invisible.</summary>
    WpfImproved_WpfClassicInvisible,
    /// <summary>The improved native WPF tree, set once as the default after installation.</summary>
    UseWpfImprovedApplicationTree,
    /// <summary>WPF.Core tree; UIA where WPF.Core gives none.</summary>
    WPF_adaptive,
    /// <summary>WPF.Core tree only.</summary>
    WPF_silent,
    /// <summary>WPF.Core tree first, then the UIA tree.</summary>
    WPF_both,
    /// <summary>WPF.Core and UIA trees, without warnings.</summary>
    WPF_both_silent,
    /// <summary>UIA tree first, then the WPF.Core tree.</summary>
    UIA_adaptive,
    /// <summary>UIA tree first, then the WPF.Core tree, without warnings.</summary>
    UIA_silent,
    /// <summary>No WPF.Core tree.</summary>
    UIA_release,
    /// <summary>Classic WPF tree of the top-level windows.</summary>
    TopWindows,
    /// <summary>Classic WPF tree of the top-level windows, identified by their handles.</summary>
    TopWindowHandles,
    /// <summary>Only the native WPF tree, identified by handles.</summary>
    WpfOnlyHandles,
    /// <summary>Classic WPF tree as given on the command line.</summary>
    CommandLine,
    /// <summary>Classic WPF children follow the type-name lineage of the apparent parent.</summary>
    TypeNameLineage,
    /// <summary>As TypeNameLineage; children are left out when the lineage is not found.</summary>
    IgnoreChildrenSinceTypeNameLineageNotFound,
    /// <summary>As TypeNameLineage; the lineage is left out when the window belongs to another process.</summary>
    IgnoreLineageIfHwndHasDifferentProcess
  }
}
