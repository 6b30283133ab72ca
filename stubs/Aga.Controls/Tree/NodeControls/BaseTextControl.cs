// Stands in for the TreeViewAdv library (not served): a node control that shows its value as text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class BaseTextControl : EditableControl
    {
        private Font font;

        public Font Font
        {
            get { return font ?? (Parent != null ? Parent.Font : Control.DefaultFont); }
            set { font = value; }
        }

        public HorizontalAlignment TextAlign { get; set; }

        public StringTrimming Trimming { get; set; }

        public bool TrimMultiLine { get; set; }

        public bool UseCompatibleTextRendering { get; set; }

        public bool IncrementalSearchEnabled { get; set; }

        public event EventHandler<DrawEventArgs> DrawText;

        public virtual string GetLabel(TreeNodeAdv node)
        {
            var value = GetValue(node);
            return value != null ? FormatLabel(value) : string.Empty;
        }

        protected virtual string FormatLabel(object value)
        {
            var text = value.ToString();
            if (TrimMultiLine && text != null)
            {
                int newLine = text.IndexOfAny(new[] { '\r', '\n' });
                if (newLine >= 0)
                    text = text.Substring(0, newLine) + "...";
            }
            return text;
        }

        public virtual void SetLabel(TreeNodeAdv node, string value)
        {
            SetValue(node, value);
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return GetLabelSize(node, context, GetLabel(node));
        }

        protected Size GetLabelSize(TreeNodeAdv node, DrawContext context, string label)
        {
            var size = TextRenderer.MeasureText(label ?? string.Empty, Font, new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            return new Size(size.Width + 2, Math.Max(size.Height, Font.Height));
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            var selected = context.DrawSelection != DrawSelectionMode.None;
            var args = new DrawEventArgs(node, this, context, GetLabel(node))
            {
                Font = Font,
                TextColor = selected && context.DrawSelection != DrawSelectionMode.Inactive ? SystemColors.HighlightText
                    : (context.Enabled ? (Parent != null ? Parent.ForeColor : SystemColors.ControlText) : SystemColors.GrayText)
            };
            OnDrawText(args);
            var g = context.Graphics;
            var bounds = context.Bounds;
            var textSize = GetLabelSize(node, context, args.Text);
            var textBounds = new Rectangle(bounds.X, bounds.Y, Math.Min(bounds.Width, textSize.Width), bounds.Height);
            if (args.BackgroundBrush != null)
                g.FillRectangle(args.BackgroundBrush, textBounds);
            else if (context.DrawSelection == DrawSelectionMode.Active || context.DrawSelection == DrawSelectionMode.Inactive)
                g.FillRectangle(context.DrawSelection == DrawSelectionMode.Active ? SystemBrushes.Highlight : SystemBrushes.InactiveBorder, textBounds);
            var flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine;
            if (Trimming != StringTrimming.None)
                flags |= TextFormatFlags.EndEllipsis;
            if (TextAlign == HorizontalAlignment.Center)
                flags |= TextFormatFlags.HorizontalCenter;
            else if (TextAlign == HorizontalAlignment.Right)
                flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(g, args.Text ?? string.Empty, args.Font ?? Font, bounds, args.TextColor, flags);
            if (context.DrawFocus && !Parent.FullRowSelect)
                ControlPaint.DrawFocusRectangle(g, textBounds);
        }

        protected virtual void OnDrawText(DrawEventArgs args)
        {
            DrawText?.Invoke(this, args);
        }
    }
}
