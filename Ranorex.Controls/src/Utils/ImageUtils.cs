/*
 * Combines a list of images into one new bitmap, either side by side or stacked. A fixed gap
 * separates neighbours, and each image is centred across the other axis.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ranorex.Controls.Utils
{
    internal class ImageUtils
    {
        #region enums

        public enum MergeMode
        {
            Horizontal, Vertical
        }
        #endregion

        public static Bitmap Merge(MergeMode mode, List<Image> imgList,int margin)
        {
            int outputImageWidth = 0;
            int outputImageHeight = 0;
            if (mode == MergeMode.Horizontal)
            {
                // Each image adds its width plus the margin, then one trailing margin is taken
                // off. Widths 10 and 20 with margin 5 give 10+5+20+5-5 = 35, and the height is
                // that of the tallest image. An empty list makes Max throw.
                outputImageWidth = imgList.Sum(w => w.Width + margin) - margin;
                outputImageHeight = imgList.Max(h => h.Height);

            }
            else
            {
                outputImageWidth = imgList.Max(h => h.Width);
                outputImageHeight = imgList.Sum(w => w.Height + margin) - margin;
            }

            Bitmap outputImage = new Bitmap(outputImageWidth, outputImageHeight);

            using (Graphics graphics = Graphics.FromImage(outputImage))
            {
                int x = 0;
                int y = 0;
                foreach (Image image in imgList)
                {
                    if (mode == MergeMode.Horizontal)
                    {
                        // Centring uses integer halving: output height 30 and image height 11 give
                        // 15 - 5 = 10.
                        y = outputImageHeight / 2 - image.Height / 2;
                        graphics.DrawImage(image, x, y);
                        x += image.Width + margin;
                    }
                    else
                    {
                        x = outputImageWidth/2 - image.Width / 2;
                        graphics.DrawImage(image, x, y);
                        y += image.Height + margin;
                    }
                }
            }

            return (outputImage);
        }
    }
}
