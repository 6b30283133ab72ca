// Stand-in of the IDE framework's Windows Forms resource service (ICSharpCode.Core.WinForms, not served): the registered images as Windows
// Forms icons and bitmaps.
using System.Drawing;

namespace ICSharpCode.Core.WinForms
{
    public static class WinFormsResourceService
    {
        public static Icon GetIcon(string name)
        {
            switch (ResourceService.GetImageResource(name))
            {
                case Icon icon:
                    return icon;
                case Bitmap bitmap:
                    return Icon.FromHandle(bitmap.GetHicon());
                default:
                    return null;
            }
        }

        public static Bitmap GetBitmap(string name) => ResourceService.GetImageResource(name) as Bitmap;
    }
}
