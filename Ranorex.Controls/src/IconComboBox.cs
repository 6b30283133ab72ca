/*
 * Draws combo box rows that hold an ImageTextItem as a square image followed by its text, using
 * fixed owner drawing. Any other item falls back to the base drawing.
 */
using System;
using System.Drawing;
using Ranorex.Core.Data;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    /// <summary>
    /// Combo box supporting images in string items
    /// </summary>
    public abstract class IconComboBox : VarComboBox
    {
        public IconComboBox(VariableStore varStore) : base(varStore)
        {
            // Owner drawing makes OnDrawItem run for each row, and DropDownList stops the user
            // from typing free text.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Changes OnDrawItem to support images per item
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Background and focus are painted before the index check, so a row with index -1 (no
            // item) is still cleared.
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index < 0)
            {
                return;
            }

            if (Items[e.Index] is ImageTextItem) {
                var item = (ImageTextItem)Items[e.Index];
                // The image is a square as tall as the row. For a 200x16 row it fills 16x16 at the
                // left, and the text gets the remaining 184 pixels, vertically centered.
                int imageHeight = e.Bounds.Height;
                e.Graphics.DrawImage(item.Image, e.Bounds.Left, e.Bounds.Top, imageHeight, imageHeight);
                TextFormatFlags flags = TextFormatFlags.VerticalCenter;
                Rectangle bounds = new Rectangle(e.Bounds.X + imageHeight, e.Bounds.Y, e.Bounds.Width - imageHeight, e.Bounds.Height);        
                TextRenderer.DrawText(e.Graphics, item.Text, e.Font, bounds, e.ForeColor, flags);
            }
            else
            {
                base.OnDrawItem(e);
            }
        }
    }

    public class ImageTextItem {
        public ImageTextItem(string text, Image img)
        {
            Text = text;
            Image = img;
        }

        public string Text { get; set; }

        public Image Image { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
