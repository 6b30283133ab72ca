using System.Windows.Input;

namespace Ranorex.Controls.Whitelisting.Interfaces;

/// <summary>
/// View model of the available and the whitelisted processes.
/// </summary>
public interface IWhitelistingViewModel
{
  /// <summary>
  /// Adds a list of process names (one a line) to the whitelist.
  /// </summary>
  ICommand CommandAddBatch { get; }
}
