/*
 * Converts a System.Drawing.Bitmap into a WPF ImageSource by way of a GDI bitmap handle, sized to
 * the bitmap's width and height.
 */
using System.Windows;
using System.Windows.Interop;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Image = System.Windows.Controls.Image;
using System.Drawing;

namespace Ranorex.Controls.Wpf.Util
{
    public static class BitmapExtension
    {
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(System.IntPtr hObject);
        public static System.Windows.Media.ImageSource ConvertToImageSource(this Bitmap bmp)
        {
            System.IntPtr hBitmap = bmp.GetHbitmap();
            try
            {
                System.Windows.Media.ImageSource image = Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    System.IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));
                return image;
            }
            finally
            {
                // GetHbitmap creates a new GDI object on each call that must be freed with
                // DeleteObject; the finally block frees it even when the conversion throws.
                DeleteObject(hBitmap);
            }
        }
    }
}
