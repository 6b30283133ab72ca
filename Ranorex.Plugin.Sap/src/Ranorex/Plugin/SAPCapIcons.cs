/*
 * Loads the SAP icon once from an embedded PNG resource and caches it in a static field.
 */
using System.Drawing;
using System.Reflection;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The SAP icons.
    /// </summary>
    internal static class SapCapIcons
    {
        static Bitmap sapIcon;

        /// <summary>
        /// Gets the SAP icon.
        /// </summary>
        internal static Bitmap SapIcon
        {
            get 
            {
                if (sapIcon == null)
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.SapIcon.png"))
                    using (var bitmap = new Bitmap(stream))
                    {
                        // The copy is needed because a Bitmap built from a stream relies on that
                        // stream staying open; copying lets both the stream and the temporary
                        // bitmap be disposed.
                        sapIcon = new Bitmap(bitmap);
                    }
                }

                return sapIcon;
            }
        }
    }
}
