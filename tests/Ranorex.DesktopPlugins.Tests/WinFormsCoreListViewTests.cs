/*
 * Checks that the image a ListView column header cell reports comes from the column's ImageIndex
 * and not from a row's.
 */
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Plugin.WinForms.Core;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class WinFormsCoreListViewTests
    {
        /// <summary>
        /// A 16 by 16 bitmap of one color, so any pixel identifies which list image was returned.
        /// </summary>
        static Bitmap Filled(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void AColumnHeaderCellsImageIsTheColumnsImageNotARowsImage()
        {
            var images = new ImageList();
            images.Images.Add(Filled(Color.Blue));
            images.Images.Add(Filled(Color.Red));
            var listView = new ListView { View = View.Details, SmallImageList = images };
            // Column 0 uses image 1, which is red. The only item uses image 0, which is blue. A
            // red pixel therefore proves the column's image was taken.
            listView.Columns.Add("Name").ImageIndex = 1;
            listView.Items.Add("Apple", 0);

            // what the header cell of the first column asks the application for: no row, that column
            var image = (Bitmap)listView.GetSpecialValue("image", null, new IndexStore(-1, 0));

            // (8, 8) is the centre of the 16 by 16 image.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(8, 8).ToArgb());
        }
    }
}
