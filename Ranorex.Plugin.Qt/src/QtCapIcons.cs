/*
 * Lazily loads the embedded qt.png resource once and caches it for later callers.
 */
using System.Drawing;
using System.Reflection;

namespace Ranorex.Plugin
{
	internal static class QtCapIcons
	{
        private static Bitmap qt_Icon;
        internal static Bitmap Qt_Icon
        {
            get
            {
                if (qt_Icon == null)
                {
                    // The copy detaches the cached bitmap from the stream, which GDI+ needs open
                    // for a stream-based Bitmap, so both can be disposed.
                    using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.qt.png"))
                    using (var b = new Bitmap(s))
                        qt_Icon = new Bitmap(b);
                }
                return qt_Icon;
            }
        }
	}
}
