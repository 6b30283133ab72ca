/*
 * Converts a Selenium screenshot's encoded bytes into a Bitmap and registers that Bitmap with the
 * imaging memory-pressure tracker.
 */
using System.Drawing;
using System.IO;
using OpenQA.Selenium;
using static Ranorex.Imaging;

namespace Ranorex.Plugin.Extensions
{
    internal static class ScreenshotExtensions
    {
        public static Bitmap ToBitmap(this Screenshot screenShot)
        {
            using var mstream = new MemoryStream(screenShot.AsByteArray);
            // The decoded image is copied into a new Bitmap, so the stream can be disposed when
            // the method returns.
            return BitmapMemoryPressure.Add(new Bitmap(Image.FromStream(mstream)));
        }
    }
}
