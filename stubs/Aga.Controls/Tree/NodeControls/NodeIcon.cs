// Stands in for the TreeViewAdv library (not served): a node control that shows its value as an image.
using System;
using System.Drawing;

namespace Aga.Controls.Tree.NodeControls
{
    public class NodeIcon : BindableControl
    {
        public ImageScaleMode ScaleMode { get; set; }

        protected virtual Image GetIcon(TreeNodeAdv node)
        {
            return GetValue(node) as Image;
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            var image = GetIcon(node);
            if (image == null)
                return Size.Empty;
            int height = context.Bounds.Height > 0 ? context.Bounds.Height : image.Height;
            switch (ScaleMode)
            {
                case ImageScaleMode.Fit:
                case ImageScaleMode.AlwaysScale:
                    return ScaledSize(image, height);
                case ImageScaleMode.ScaleDown:
                    return image.Height > height ? ScaledSize(image, height) : image.Size;
                case ImageScaleMode.ScaleUp:
                    return image.Height < height ? ScaledSize(image, height) : image.Size;
                default:
                    return new Size(image.Width, Math.Min(image.Height, height));
            }
        }

        private static Size ScaledSize(Image image, int height)
        {
            return new Size(Math.Max(1, image.Width * height / Math.Max(1, image.Height)), height);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var image = GetIcon(node);
            if (image == null)
                return;
            var size = MeasureSize(node, context);
            var r = context.Bounds;
            int y = r.Y + (r.Height - size.Height) / 2;
            if (ScaleMode == ImageScaleMode.Clip)
                context.Graphics.DrawImageUnscaledAndClipped(image, new Rectangle(r.X, r.Y + (r.Height - image.Height) / 2, Math.Min(image.Width, r.Width), image.Height));
            else
                context.Graphics.DrawImage(image, new Rectangle(r.X, y, size.Width, size.Height));
        }
    }
}
