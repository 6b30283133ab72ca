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
                    using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ranorex.Plugin.Resources.qt.png"))
                        qt_Icon = new Bitmap(s);
                }
                return qt_Icon;
            }
        }
	}
}
