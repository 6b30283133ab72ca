using Ranorex.Libs;

namespace Ranorex.Core.Reporting
{
  /// <summary>
  /// Screen that is used as source for video recordings
  /// </summary>
  public enum VideoRecordingSource
  {
    /// <summary>
    /// Automatically detect screen
    /// </summary>
    [Localization ( "Ranorex.Core.CoreResources", "VideoRecordingSourceAuto" )]
    Auto = 0,
    /// <summary>
    /// Screen 1
    /// </summary>
    [Localization ( "Ranorex.Core.CoreResources", "VideoRecordingSourceScreen1" )]
    Screen1 = 1,
    /// <summary>
    /// Screen 2
    /// </summary>
    [Localization ( "Ranorex.Core.CoreResources", "VideoRecordingSourceScreen2" )]
    Screen2 = 2,
    /// <summary>
    /// Screen 3
    /// </summary>
    [Localization ( "Ranorex.Core.CoreResources", "VideoRecordingSourceScreen3" )]
    Screen3 = 3,
    /// <summary>
    /// Screen 4
    /// </summary>
    [Localization ( "Ranorex.Core.CoreResources", "VideoRecordingSourceScreen4" )]
    Screen4 = 4
  }
}
