namespace Ranorex.Controls.Whitelisting.Interfaces;

/// <summary>
/// View model of a list of processes.
/// </summary>
public interface IProcessListViewModel
{
  /// <summary>
  /// Moves the current process to the other list.
  /// </summary>
  void MoveCurrentItem();
}
