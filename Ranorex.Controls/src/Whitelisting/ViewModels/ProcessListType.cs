namespace Ranorex.Controls.Whitelisting.ViewModels;

/// <summary>
/// Which of the two process lists a list is.
/// </summary>
public enum ProcessListType
{
  Available,
  Whitelisted
}
