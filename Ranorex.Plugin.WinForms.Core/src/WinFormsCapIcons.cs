/*
 * Loads the embedded WinForm.png resource into a Bitmap on first access and returns that same
 * cached instance on every later access.
 */
using System.Drawing;
using System.Reflection;

namespace Ranorex.Plugin
{
  internal static class WinFormsCapIcons
  {
    static Bitmap winForm;

    internal static Bitmap WinForm
    {
      get
      {
        if(winForm == null)
        {
          using(var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.WinForm.png"))
          {
            winForm = new Bitmap(stream);
          }
        }
        return winForm;
      }
    }
  }
}
