/*
 * Loads the embedded Java logo image on first access and caches it in a static field, so later
 * reads return the same bitmap.
 */
using System.Reflection;
using System.Drawing;

namespace Ranorex.Plugin
{
    internal static class JavaCapIcons
    {
        static Bitmap javaLogo;

        internal static Bitmap JavaLogo
        {
            get
            {
                if (javaLogo == null)
                {
                    // Copying into a new bitmap lets the stream be disposed, since a bitmap built
                    // from a stream needs that stream kept open.
                    using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.java.png"))
                    using (var bitmap = new Bitmap(resource))
                        javaLogo = new Bitmap(bitmap);
                }
                return javaLogo;
            }
        }
    }
}
