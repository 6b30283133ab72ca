namespace Ranorex.Controls.Models
{
  /// <summary>
  /// Which browsers the new-recording dialog lists.
  /// </summary>
  internal enum BrowserRequirements
  {
    IsAvailableOnSystem
  }
}
