using System.Drawing;

namespace Ranorex.Core.Remoting
{
  /// <summary>
  /// A source that provides screenshots
  /// </summary>
  public interface IScreenshotSource
  {
    /// <summary>
    /// Gets a screenshot
    /// </summary>
    Bitmap GetScreenshot();
  }
}
