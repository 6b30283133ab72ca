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
    WpfImproved_WpfClassicInvisible
  }
}
