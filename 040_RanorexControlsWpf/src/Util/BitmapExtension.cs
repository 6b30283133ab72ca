using System.Windows;
using System.Windows.Interop;
using System.Diagnostics.CodeAnalysis;
using Image = System.Windows.Controls.Image;
using System.Drawing;

namespace Ranorex.Controls.Wpf.Util
{
    public static class BitmapExtension
    {
        public static System.Windows.Media.ImageSource ConvertToImageSource(this Bitmap bmp)
        {
            System.Windows.Media.ImageSource image = Imaging.CreateBitmapSourceFromHBitmap(
                    bmp.GetHbitmap(),
                    System.IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
            return image;
        }
    }
}
