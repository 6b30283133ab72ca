/*
 * Lazily loads two PNG icons from the assembly's embedded resources and caches each in a static
 * Bitmap field, so each resource is read only on first access.
 */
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
        // A Bitmap made from a stream needs that stream kept open, so a copy is cached and the
        // stream and temporary bitmap are disposed.
        if (uIAutomation == null)
          using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.UIAutomation.png"))
          using (var bitmap = new Bitmap(stream))
            uIAutomation = new Bitmap(bitmap);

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
          using (var bitmap = new Bitmap(stream))
            winApp = new Bitmap(bitmap);

        return winApp;
      }
    }
  }
}
