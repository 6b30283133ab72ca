namespace Ranorex.Controls.Models
{
  /// <summary>
  /// The kind of recording chosen in the new-recording dialog.
  /// </summary>
  internal enum Technology
  {
    None,
    Desktop,
    Web,
    Global,
    Mobile,
    MobileNative,
    MobileWeb
  }
}
