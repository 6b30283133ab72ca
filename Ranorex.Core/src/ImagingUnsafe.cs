/*
 * Works directly on the memory of locked bitmaps through pointers: cropping, gray conversion,
 * per-pixel and per-byte functions, 3x3 and 5x5 convolution, region and line detection in 8bpp
 * edge images, and template matching. Each BitmapData argument must already be locked by the
 * caller in a format of 1, 3 or 4 bytes per pixel. No bounds are checked, so the sizes and formats
 * of sources and destinations must fit each other. Row finds a scan line from Scan0 and Stride,
 * and ReadPixel and WritePixel pack a pixel into the low bytes of a uint in memory order. Create,
 * Copy, BitBlt and CaptureWindow work on Bitmap and Graphics objects instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Ranorex.Libs.WinApi;

namespace Ranorex
{
    /// <summary>
    /// Pixel level image operations on locked bitmap data (used by <see cref="Imaging"/>).
    /// Pixels are read as 1 (8bpp indexed), 3 (24bpp) or 4 (32bpp) bytes.
    /// </summary>
    internal static unsafe class ImagingUnsafe
    {
        /// <summary>
        /// Used by the pixel-wise ApplyFunction with uint values and by ApplyFunctionOnEveryByte
        /// with byte values.
        /// </summary>
        public delegate TOut FunctionTwoArguments<TIn, TOut>(TIn a, TIn b);

        public static Bitmap Create(int width, int height, Bitmap template)
        {
            // The new bitmap takes the template's pixel format; indexed formats also take its
            // palette, so index values keep their colors.
            var result = new Bitmap(width, height, template.PixelFormat);
            if ((template.PixelFormat & PixelFormat.Indexed) != 0)
                result.Palette = template.Palette;
            return result;
        }

        public static Bitmap Copy(Bitmap image)
        {
            return image.Clone(new Rectangle(0, 0, image.Width, image.Height), image.PixelFormat);
        }

        public static void Crop(BitmapData source, BitmapData destination, Rectangle rect)
        {
            // Bytes per pixel come from the source, so the destination needs the same format and
            // at least the size of rect, and rect must lie inside the source. For example, rect
            // (2, 1, 3, 2) at 24bpp copies 9 bytes per row, starting 6 bytes into rows 1 and 2.
            var bpp = BytesPerPixel(source);
            for (var y = 0; y < rect.Height; y++)
            {
                var src = Row(source, rect.Y + y) + rect.X * bpp;
                var dst = Row(destination, y);
                for (var i = 0; i < rect.Width * bpp; i++)
                    dst[i] = src[i];
            }
        }

        public static bool AllPixelsEqualTo(BitmapData data, uint value, uint mask)
        {
            for (var y = 0; y < data.Height; y++)
            {
                for (var x = 0; x < data.Width; x++)
                {
                    // The mask selects the bits that are compared, so mask 0xFFFFFF with value 0
                    // tests for black 32bpp pixels whatever their top byte; an image with no
                    // pixels returns true.
                    if ((ReadPixel(data, x, y) & mask) != value)
                        return false;
                }
            }
            return true;
        }

        public static void Convert24bppRgbTo8bppIndexed(BitmapData source, BitmapData destination, double coeffB, double coeffG, double coeffR)
        {
            for (var y = 0; y < source.Height; y++)
            {
                var src = Row(source, y);
                var dst = Row(destination, y);
                for (var x = 0; x < source.Width; x++)
                {
                    // Source bytes are in blue, green, red order. For example, coefficients 0.114,
                    // 0.587 and 0.299 on B 100, G 200, R 50 give 11.4 + 117.4 + 14.95 = 143.75.
                    var value = coeffB * src[3 * x] + coeffG * src[3 * x + 1] + coeffR * src[3 * x + 2];
                    // The value is rounded and clamped to 0..255, so 143.75 is stored as 144, and
                    // coefficients that sum above 1 saturate rather than wrap.
                    dst[x] = (byte)Math.Max(0, Math.Min(255, (int)Math.Round(value)));
                }
            }
        }

        /// <summary>Writes f(source pixel) as byte into the 8bpp destination.</summary>
        public static void ApplyFunction(BitmapData source, BitmapData destination, Func<int, byte> f)
        {
            for (var y = 0; y < source.Height; y++)
            {
                var dst = Row(destination, y);
                for (var x = 0; x < source.Width; x++)
                    dst[x] = f((int)ReadPixel(source, x, y));
            }
        }

        /// <summary>Writes f(a, b) of two 32bpp sources as byte into the 8bpp destination.</summary>
        public static void ApplyFunction(BitmapData sourceA, BitmapData sourceB, BitmapData destination, Func<int, int, byte> f)
        {
            for (var y = 0; y < sourceA.Height; y++)
            {
                var dst = Row(destination, y);
                for (var x = 0; x < sourceA.Width; x++)
                    dst[x] = f((int)ReadPixel(sourceA, x, y), (int)ReadPixel(sourceB, x, y));
            }
        }

        /// <summary>Writes f(a, b) of two sources pixel by pixel into the destination (same format).</summary>
        public static void ApplyFunction(BitmapData sourceA, BitmapData sourceB, BitmapData destination, FunctionTwoArguments<uint, uint> f)
        {
            for (var y = 0; y < sourceA.Height; y++)
            {
                for (var x = 0; x < sourceA.Width; x++)
                    WritePixel(destination, x, y, f(ReadPixel(sourceA, x, y), ReadPixel(sourceB, x, y)));
            }
        }

        /// <summary>Writes f(a, b) of two sources byte by byte into the destination (same format).</summary>
        public static void ApplyFunctionOnEveryByte(BitmapData sourceA, BitmapData sourceB, BitmapData destination, FunctionTwoArguments<byte, byte> f)
        {
            // count covers only the pixel bytes of a row, so padding up to the stride is left
            // alone; width 10 at 24bpp gives 30 bytes.
            var count = sourceA.Width * BytesPerPixel(sourceA);
            for (var y = 0; y < sourceA.Height; y++)
            {
                byte* a = Row(sourceA, y), b = Row(sourceB, y), d = Row(destination, y);
                for (var i = 0; i < count; i++)
                    d[i] = f(a[i], b[i]);
            }
        }

        public static void Apply3x3Filter32bppRgbOutput(BitmapData source, BitmapData destination, int[,] kernel)
        {
            // Stores the raw convolution sum as a 4-byte int per pixel, without clamping, so
            // negative and large sums are kept whole.
            ApplyFilter(source, destination, kernel, (x, y, v) => *(int*)(Row(destination, y) + 4 * x) = v);
        }

        public static void Apply5x5Filter32bppRgbOutput(BitmapData source, BitmapData destination, int[,] kernel)
        {
            // The kernel's own size controls the loop, so this method and the 3x3 variant differ
            // only in the kernel the caller passes.
            ApplyFilter(source, destination, kernel, (x, y, v) => *(int*)(Row(destination, y) + 4 * x) = v);
        }

        public static void Apply3x3Filter8bbbIndexedOutput(BitmapData source, BitmapData destination, int[,] kernel)
        {
            // Each sum is clamped to 0..255 before it is stored, so -40 becomes 0 and 300 becomes
            // 255.
            ApplyFilter(source, destination, kernel, (x, y, v) => Row(destination, y)[x] = (byte)Math.Max(0, Math.Min(255, v)));
        }

        public static void Apply5x5Filter8bbbIndexedOutput(BitmapData source, BitmapData destination, int[,] kernel)
        {
            ApplyFilter(source, destination, kernel, (x, y, v) => Row(destination, y)[x] = (byte)Math.Max(0, Math.Min(255, v)));
        }

        /// <summary>Convolves the 8bpp source with the kernel; pixels outside the image repeat the border.</summary>
        private static void ApplyFilter(BitmapData source, BitmapData destination, int[,] kernel, Action<int, int, int> write)
        {
            // Only the first dimension is read, so the kernel is treated as square; half is 1 for
            // 3x3 and 2 for 5x5, which centres the kernel.
            var size = kernel.GetLength(0);
            var half = size / 2;
            for (var y = 0; y < source.Height; y++)
            {
                for (var x = 0; x < source.Width; x++)
                {
                    var sum = 0;
                    for (var ky = 0; ky < size; ky++)
                    {
                        // Rows and columns outside the image are clamped to the nearest edge, so
                        // at x = 0 with a 3x3 kernel the left and middle taps both read column 0.
                        var sy = Math.Max(0, Math.Min(source.Height - 1, y + ky - half));
                        var row = Row(source, sy);
                        for (var kx = 0; kx < size; kx++)
                        {
                            var sx = Math.Max(0, Math.Min(source.Width - 1, x + kx - half));
                            // The source is read one byte per pixel, so it must be 8bpp.
                            sum += kernel[ky, kx] * row[sx];
                        }
                    }
                    write(x, y, sum);
                }
            }
        }

        /// <summary>
        /// Grows <paramref name="startRect"/> side by side as long as the next line of the 8bpp
        /// (edge) image holds any non-zero value.
        /// </summary>
        public static Rectangle DetectClickRegion(Rectangle startRect, BitmapData data)
        {
            // The start is clipped to the image first; if nothing is left, for example a start
            // outside the image, the empty rectangle is returned.
            var r = Rectangle.Intersect(startRect, new Rectangle(0, 0, data.Width, data.Height));
            if (r.IsEmpty)
                return r;
            // The bounds are inclusive here and are turned back into exclusive Right and Bottom on
            // return.
            int left = r.Left, top = r.Top, right = r.Right - 1, bottom = r.Bottom - 1;
            bool grown;
            do
            {
                grown = false;
                // Each pass tests the line just outside each of the four sides over the current
                // extent. The loop ends only after a pass in which no side grew, and growth stops
                // at the image edges; a 1x1 start inside a 10x4 block of non-zero pixels spreads
                // until it covers the block.
                if (left > 0 && ColumnSum(data, left - 1, top, bottom) > 0) { left--; grown = true; }
                if (right < data.Width - 1 && ColumnSum(data, right + 1, top, bottom) > 0) { right++; grown = true; }
                if (top > 0 && RowSum(data, top - 1, left, right) > 0) { top--; grown = true; }
                if (bottom < data.Height - 1 && RowSum(data, bottom + 1, left, right) > 0) { bottom++; grown = true; }
            }
            while (grown);
            return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        /// <summary>
        /// Returns the first point inside <paramref name="bounds"/> where a horizontal and a
        /// vertical line (non-zero runs spanning at least half the bounds) of the 8bpp edge image cross.
        /// </summary>
        public static Point DetectIntersect(Rectangle bounds, BitmapData data)
        {
            var r = Rectangle.Intersect(bounds, new Rectangle(0, 0, data.Width, data.Height));
            int lineX = -1, lineY = -1;
            // Only the first qualifying row, searched from the top, and the first qualifying
            // column, searched from the left, are taken.
            for (var y = r.Top; y < r.Bottom && lineY < 0; y++)
            {
                // Half is integer division, so for a width of 9 a row qualifies with 4 non-zero
                // pixels.
                if (RowCount(data, y, r.Left, r.Right - 1) >= r.Width / 2)
                    lineY = y;
            }
            for (var x = r.Left; x < r.Right && lineX < 0; x++)
            {
                if (ColumnCount(data, x, r.Top, r.Bottom - 1) >= r.Height / 2)
                    lineX = x;
            }
            // With no line in a direction, the clipped bounds' left or top is used, so a blank
            // area yields its top-left corner.
            return new Point(lineX < 0 ? r.Left : lineX, lineY < 0 ? r.Top : lineY);
        }

        /// <summary>
        /// Compares the feature at every position of the image. The map has a border of
        /// <paramref name="windowRadius"/>; entry [x + r, y + r] holds the similarity (0..1) of the
        /// position (x, y), or 0 below <paramref name="similarityThreshold"/>. Only the best
        /// <paramref name="maxMatches"/> entries are kept (0: all).
        /// </summary>
        public static double[,] FindImage(BitmapData image, BitmapData feature, double similarityThreshold, int windowRadius, uint maxMatches, bool[,] ignoreMap)
        {
            int fw = feature.Width, fh = feature.Height;
            // w and h count the positions where the whole feature fits, so a 100x50 image and a
            // 10x10 feature give 91x41. The map is padded by windowRadius on every side and is
            // returned, all zero, even when the feature is larger than the image.
            int w = image.Width - fw + 1, h = image.Height - fh + 1;
            var map = new double[w + 2 * windowRadius, h + 2 * windowRadius];
            if (w <= 0 || h <= 0)
                return map;

            // At most three channels are compared, so the fourth byte of 32bpp pixels is ignored.
            var channels = Math.Min(3, BytesPerPixel(image));
            // maxError is the total absolute difference allowed at the threshold; for example,
            // threshold 0.9 with 3 channels and a 10x10 feature gives 0.1 * 255 * 3 * 100 = 7650.
            var maxError = (1.0 - similarityThreshold) * 255.0 * channels * fw * fh;
            var found = new List<KeyValuePair<double, Point>>();

            for (var y = 0; y < h; y++)
            {
                for (var x = 0; x < w; x++)
                {
                    double error = 0;
                    var compared = 0;
                    // The limit is checked once per feature row, so a position is abandoned after
                    // the first row in which its running error exceeds the limit.
                    for (var fy = 0; fy < fh && error <= maxError; fy++)
                    {
                        for (var fx = 0; fx < fw; fx++)
                        {
                            // ignoreMap is indexed by image coordinates, not feature coordinates,
                            // and ignored pixels add neither error nor count.
                            if (ignoreMap != null && ignoreMap[x + fx, y + fy])
                                continue;
                            uint a = ReadPixel(image, x + fx, y + fy), b = ReadPixel(feature, fx, fy);
                            for (var c = 0; c < channels; c++)
                                error += Math.Abs((int)((a >> (8 * c)) & 0xff) - (int)((b >> (8 * c)) & 0xff));
                            compared++;
                        }
                    }
                    if (error > maxError)
                        continue;
                    // The score divides by the compared pixels only, so ignored pixels do not
                    // lower it, and a position with every pixel ignored scores 1. For example, an
                    // error of 1530 over 100 compared 3-channel pixels gives 1 - 1530 / 76500 =
                    // 0.98.
                    var similarity = compared == 0 ? 1.0 : 1.0 - error / (255.0 * channels * compared);
                    // Requiring a similarity above 0 keeps 0, the map's empty value, from being
                    // stored as a match when the threshold is 0 or below.
                    if (similarity >= similarityThreshold && similarity > 0)
                        found.Add(new KeyValuePair<double, Point>(similarity, new Point(x, y)));
                }
            }

            if (maxMatches > 0 && found.Count > maxMatches)
            {
                // Sorting happens only when trimming is needed: matches are ordered by falling
                // similarity and everything past maxMatches is removed; List.Sort is unstable, so
                // ties at the cut are kept in no fixed order.
                found.Sort((p, q) => q.Key.CompareTo(p.Key));
                found.RemoveRange((int)maxMatches, found.Count - (int)maxMatches);
            }
            foreach (var match in found)
                map[match.Value.X + windowRadius, match.Value.Y + windowRadius] = match.Key;
            return map;
        }

        public static void BitBlt(Graphics destination, int x, int y, int width, int height, Graphics source, int sourceX, int sourceY, CopyPixelOperation operation)
        {
            // Each device context is released in a finally block, the inner one first, so both
            // Graphics objects can be used again even if the blit throws.
            var dst = destination.GetHdc();
            try
            {
                var src = source.GetHdc();
                try
                {
                    NativeMethods.BitBlt(dst, x, y, width, height, src, sourceX, sourceY, (int)operation);
                }
                finally
                {
                    source.ReleaseHdc(src);
                }
            }
            finally
            {
                destination.ReleaseHdc(dst);
            }
        }

        /// <summary>Captures the window's content (also when covered), or null if that fails.</summary>
        public static Bitmap CaptureWindow(IntPtr handle)
        {
            RECT rect;
            // If the rectangle query fails, or the window has no width or height, null is returned
            // before any bitmap is allocated.
            if (!NativeMethods.GetWindowRect(handle, out rect) || rect.Right <= rect.Left || rect.Bottom <= rect.Top)
                return null;
            var bitmap = new Bitmap(rect.Right - rect.Left, rect.Bottom - rect.Top, PixelFormat.Format32bppRgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                var hdc = g.GetHdc();
                bool ok;
                try
                {
                    // The window draws itself into the bitmap's device context, so the result does
                    // not depend on what covers the window on screen.
                    ok = NativeMethods.PrintWindow(handle, hdc, 2);
                }
                finally
                {
                    g.ReleaseHdc(hdc);
                }
                // On success the caller owns the bitmap; on failure it is disposed after the
                // Graphics is released, and null is returned.
                if (ok)
                    return bitmap;
            }
            bitmap.Dispose();
            return null;
        }

        private static int BytesPerPixel(BitmapData data)
        {
            // GetPixelFormatSize gives bits, so Format24bppRgb yields 24 / 8 = 3.
            return Image.GetPixelFormatSize(data.PixelFormat) / 8;
        }

        private static byte* Row(BitmapData data, int y)
        {
            // The long multiplication keeps large offsets from overflowing int; a negative Stride
            // for bottom-up data also works, since Scan0 points to the first scan line.
            return (byte*)data.Scan0 + (long)y * data.Stride;
        }

        private static uint ReadPixel(BitmapData data, int x, int y)
        {
            var p = Row(data, y);
            switch (BytesPerPixel(data))
            {
                case 1: return p[x];
                // The three bytes are packed low byte first, so B 0x10, G 0x20, R 0x30 give
                // 0x302010, the same layout a 32bpp read has in its low three bytes.
                case 3: return (uint)(p[3 * x] | p[3 * x + 1] << 8 | p[3 * x + 2] << 16);
                // Any byte count other than 1 or 3 is read as 4 bytes.
                default: return *(uint*)(p + 4 * x);
            }
        }

        private static void WritePixel(BitmapData data, int x, int y, uint value)
        {
            var p = Row(data, y);
            switch (BytesPerPixel(data))
            {
                case 1: p[x] = (byte)value; break;
                case 3: p[3 * x] = (byte)value; p[3 * x + 1] = (byte)(value >> 8); p[3 * x + 2] = (byte)(value >> 16); break;
                // Writes mirror ReadPixel, dropping the bytes of the value beyond the format's
                // size.
                default: *(uint*)(p + 4 * x) = value; break;
            }
        }

        /// <summary>
        /// Sums cover the inclusive range from..to of an 8bpp image; DetectClickRegion only tests
        /// whether they are above zero.
        /// </summary>
        private static int RowSum(BitmapData data, int y, int from, int to)
        {
            var row = Row(data, y);
            var sum = 0;
            for (var x = from; x <= to; x++)
                sum += row[x];
            return sum;
        }

        private static int ColumnSum(BitmapData data, int x, int from, int to)
        {
            var sum = 0;
            for (var y = from; y <= to; y++)
                sum += Row(data, y)[x];
            return sum;
        }

        /// <summary>
        /// Counts non-zero pixels rather than summing their values, so each pixel adds at most 1 to
        /// the count that DetectIntersect compares with half the bounds.
        /// </summary>
        private static int RowCount(BitmapData data, int y, int from, int to)
        {
            var row = Row(data, y);
            var count = 0;
            for (var x = from; x <= to; x++)
                count += row[x] != 0 ? 1 : 0;
            return count;
        }

        private static int ColumnCount(BitmapData data, int x, int from, int to)
        {
            var count = 0;
            for (var y = from; y <= to; y++)
                count += Row(data, y)[x] != 0 ? 1 : 0;
            return count;
        }
    }
}
