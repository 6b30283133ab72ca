using System.Drawing;

namespace Ranorex.Plugin
{
  internal static class UiaCapIcons
  {
    private static Bitmap uIAutomation;
    /// <summary>
    /// The application type icon of UIAutomation.
    /// </summary>
    internal static Bitmap UIAutomation
    {
      get
      {
        if (uIAutomation == null)
          using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.UIAutomation.png"))
            uIAutomation = new Bitmap(stream);

        return uIAutomation;
      }
    }

    private static Bitmap winApp;
    /// <summary>
    /// The icon for a process launched through WinApp.
    /// </summary>
    internal static Bitmap WinApp
    {
      get
      {
        if (winApp == null)
          using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.WinApp.png"))
            winApp = new Bitmap(stream);

        return winApp;
      }
    }
  }
}
