using System;

namespace Ranorex.Controls.Models
{
  /// <summary>
  /// The navigation buttons of the new-recording dialog, which each page sets up.
  /// </summary>
  internal interface INavigationControl
  {
    Action OnBack { get; set; }
    Action OnRec { get; set; }
    Action OnExit { get; set; }
    bool EnableRec { get; set; }
    bool HideNavigation { get; set; }
  }
}
