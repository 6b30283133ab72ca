/*
 * Loads the plugin's WinForm icon from an embedded PNG resource on first access and keeps the
 * bitmap for later calls.
 */
using System.IO;
using System.Reflection;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The capability icons used by the plugin.
    /// </summary>
    internal static class WinFormsCapIcons
    {
	    /// <summary>
	    /// Stays null until the getter's first call.
	    /// </summary>
	    private static System.Drawing.Bitmap winForm;
        internal static System.Drawing.Bitmap WinForm
        {
            get
            {
                if (winForm == null)
                    using (Stream stream = Assembly.GetExecutingAssembly()
                            .GetManifestResourceStream(@"Ranorex.Plugin.Resources.WinForm.png"))
                        winForm = new System.Drawing.Bitmap(stream);
                return winForm;
            }
        }
    }
}
