using System;

namespace Ranorex.Controls.Whitelisting.Interfaces;

/// <summary>
/// View model of the whitelisting dialog.
/// </summary>
public interface IWhitelistingDialogViewModel
{
  /// <summary>
  /// Raised when the dialog is to be closed.
  /// </summary>
  event EventHandler RequestClose;
}
