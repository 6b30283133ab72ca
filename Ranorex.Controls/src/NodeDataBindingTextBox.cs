using System.Drawing;
using System.Drawing.Text;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    class NodeDataBindingTextBox : NodeTextBox
    {
        #region Inits, Creates, Draw
        private Pen _focusPen { get { return WinFormsThemeManager.Black.Pen; } }
        readonly Font defaultFont = new Font("Segoe UI",9.25f);
        readonly StringFormat format;

        /// <summary>
        /// Color for bound variables. Default is Color.Gray.
        /// Use only this set method if bound and unbound color should
        /// get the same color. In this case also the separator text
        /// is shown in this color (otherwise in disabled color).
        /// </summary>
        /// <param name="color">The color the text should be displayed in.</param>
        public void SetTextColor(Color color)
        {
            boundVariableColor = color;
            separatorColor = color;
            unboundVariableColor = color;
        }

        /// <summary>
        /// Color for bound variables. Default is Color.Gray.
        /// Use only this set method if bound and unbound color should
        /// get different colors.
        /// </summary>
        /// <param name="boundColor">The color the text of the bound 
        /// variables should be displayed in.</param>
        /// <param name="unboundColor">The color the text of the unbound 
        /// variables should be displayed in.</param>
        /// <param name="separatorColor">The color of the separator text
        /// between bound and unbound variables.</param>
        public void SetTextColor(Color boundColor, Color unboundColor, Color separatorColor)
        {
            boundVariableColor = boundColor;
            this.separatorColor = separatorColor;
            unboundVariableColor = unboundColor;
        }

        Color boundVariableColor = WinFormsThemeManager.Gray.Color;
        Color unboundVariableColor = WinFormsThemeManager.Black.Color;
        Color separatorColor = WinFormsThemeManager.Black.Color;

        /// <summary>
        /// Creates a new instance of type NodeDataBindingTextBox
        /// </summary>
        public NodeDataBindingTextBox()
        {
            Font = defaultFont;
            format = new StringFormat(StringFormatFlags.FitBlackBox |
                            StringFormatFlags.MeasureTrailingSpaces |
                            StringFormatFlags.LineLimit |
                            StringFormatFlags.NoClip);

            format.Trimming = StringTrimming.EllipsisCharacter;
        }

        /// <summary>
        /// Outputs the data binding text.
        /// </summary>
        /// <param name="node">Node the data binding belongs to.</param>
        /// <param name="context">Contect of the DrawingNode.</param>
        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            if (context.CurrentEditorOwner == this && node == this.Parent.CurrentNode)
            {
                return;
            }
 
            var bounds = GetBounds(node, context);
            var focusBorder = new Rectangle(bounds.X, context.Bounds.Y, bounds.Width, context.Bounds.Height);

            Color textColor;
            Brush backgroundBrush;
            CreateBoundBrush(context, out backgroundBrush, out textColor);

            if (backgroundBrush != null)
            {
                context.Graphics.FillRectangle(backgroundBrush, focusBorder);
            }
            if (context.DrawFocus)
            {
                focusBorder.Width--;
                focusBorder.Height--;
                if (context.DrawSelection == DrawSelectionMode.None)
                {
                    _focusPen.Color = WinFormsThemeManager.Text.Color;
                }
                else
                {
                    _focusPen.Color = WinFormsThemeManager.InactiveCaption.Color;
                }
                context.Graphics.DrawRectangle(_focusPen, focusBorder);
            }

            var nodeTextDrawer = new NodeTextDrawer(context.Graphics, format);
            var testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(node);
            var displayInfo = new TestSuiteUtil.DataSourceDisplayInfo(TestSuiteUtil.ToTestSuiteNode(node));

            if (testSuiteEntry is Core.Testing.TestModuleLeaf)  
            {
                var drawingPoint = new PointF(bounds.X, bounds.Y);

                if (!string.IsNullOrEmpty(displayInfo.DataBoundText))
                {
                    drawingPoint = nodeTextDrawer.DrawNodeText(displayInfo.DataBoundText, Font, textColor, drawingPoint);
                }
                if (!string.IsNullOrEmpty(displayInfo.DataBoundText)
                        && !string.IsNullOrEmpty(displayInfo.DataUnboundText))
                {
                    CreateSeparatorBrush(context, out backgroundBrush, out textColor);
                    drawingPoint = nodeTextDrawer.DrawNodeText(displayInfo.rowIterSeparator, defaultFont, textColor, drawingPoint);
                }
                if (!string.IsNullOrEmpty(displayInfo.DataUnboundText))
                {
                    CreateUnboundBrush(context, out backgroundBrush, out textColor);
                    drawingPoint = nodeTextDrawer.DrawNodeText(displayInfo.DataUnboundText, Font, textColor, drawingPoint);
                }
                if (!string.IsNullOrEmpty(displayInfo.AdditionalText))
                {
                    CreateUnboundBrush(context, out backgroundBrush, out textColor);
                    nodeTextDrawer.DrawNodeText(displayInfo.AdditionalText, Font, textColor, drawingPoint);
                }
            }
            else
            {
                CreateStandardBrush(context, out backgroundBrush, out textColor);

                if (testSuiteEntry is Core.Testing.ITestContainer)
                {
                    var nodeIconTextDrawer = new NodeIconTextDrawer(context.Graphics, displayInfo, bounds, defaultFont, textColor, format);
                    nodeIconTextDrawer.DrawNodeIconText();
                    return;
                }

                nodeTextDrawer.DrawNodeText(displayInfo.ToString(), defaultFont, textColor, new PointF(bounds.X, bounds.Y));
            }
        }

        /// <summary>
        /// Creates the brushes and the textColor for a standard (not bound/unbound) section of the data binding text.
        /// They are used to render the text showing in the trees node.
        /// </summary>
        /// <param name="context">The Aga.Controls.Tree.DrawContext holding the required information.</param>
        /// <param name="backgroundBrush">The brush used to draw the section background.</param>
        /// <param name="textColor">The brush used to draw the section text color.</param>
        static void CreateStandardBrush(DrawContext context, out Brush backgroundBrush, out Color textColor)
        {
            textColor = WinFormsThemeManager.Text.Color;
            backgroundBrush = null;
            CreateBrushes(context, ref backgroundBrush, ref textColor);
        }

        /// <summary>
        /// Creates the brushes and the textColor without knowing the section.
        /// They are used to render the text showing in the trees node.
        /// </summary>
        /// <param name="context">The Aga.Controls.Tree.DrawContext holding the required information.</param>
        /// <param name="backgroundBrush">The brush used to draw the section background.</param>
        /// <param name="textColor">The brush used to draw the section text color.</param>
        private static void CreateBrushes(DrawContext context, ref Brush backgroundBrush, ref Color textColor)
        {
            if (context.DrawSelection == DrawSelectionMode.Active)
            {
                textColor = WinFormsThemeManager.HighlightText.Color;
                backgroundBrush = WinFormsThemeManager.Highlight.Brush;
            }
            else if (context.DrawSelection == DrawSelectionMode.Inactive)
            {
                textColor = WinFormsThemeManager.Text.Color;
                backgroundBrush = WinFormsThemeManager.InactiveBorder.Brush;
            }
            else if (context.DrawSelection == DrawSelectionMode.FullRowSelect)
            {
                textColor = WinFormsThemeManager.HighlightText.Color;
            }

            if (!context.Enabled)
            {
                textColor = WinFormsThemeManager.GrayText.Color;
            }
        }

        /// <summary>
        /// Creates the brushes and the textColor for the separator section of the data binding text.
        /// They are used to render the text showing in the trees node.
        /// </summary>
        /// <param name="context">The Aga.Controls.Tree.DrawContext holding the required information.</param>
        /// <param name="backgroundBrush">The brush used to draw the section background.</param>
        /// <param name="textColor">The brush used to draw the section text color.</param>
        private void CreateSeparatorBrush(DrawContext context, out Brush backgroundBrush, out Color textColor)
        {
            textColor = separatorColor;
            backgroundBrush = null;
            CreateBrushes(context, ref backgroundBrush, ref textColor);
        }

        /// <summary>
        /// Creates the brushes and the textColor for the bound section of the data binding text.
        /// They are used to render the text showing in the trees node.
        /// </summary>
        /// <param name="context">The Aga.Controls.Tree.DrawContext holding the required information.</param>
        /// <param name="backgroundBrush">The brush used to draw the section background.</param>
        /// <param name="textColor">The brush used to draw the section text color.</param>
        private void CreateBoundBrush(DrawContext context, out Brush backgroundBrush, out Color textColor)
        {
            textColor = boundVariableColor;
            backgroundBrush = null;
            CreateBrushes(context, ref backgroundBrush, ref textColor);
        }

        /// <summary>
        /// Creates the brushes and the textColor for the unbound section of the data binding text.
        /// They are used to render the text showing in the trees node.
        /// </summary>
        /// <param name="context">The Aga.Controls.Tree.DrawContext holding the required information.</param>
        /// <param name="backgroundBrush">The brush used to draw the section background.</param>
        /// <param name="textColor">The brush used to draw the section text color.</param>
        private void CreateUnboundBrush(DrawContext context, out Brush backgroundBrush, out Color textColor)
        {
            textColor = unboundVariableColor;
            backgroundBrush = null;
            CreateBrushes(context, ref backgroundBrush, ref textColor);
        }

        /// <summary>
        /// Represents a data source icon text drawer.
        /// </summary>
        class NodeIconTextDrawer
        {
            private readonly Color color;
            private readonly Font font;
            private readonly Rectangle bounds;
            private readonly TestSuiteUtil.DataSourceDisplayInfo displayInfo;
            private readonly Graphics graphics;
            private readonly StringFormat format;

            /// <summary>
            /// Creates a new instance of type NodeIconTextDrawer.
            /// </summary>
            /// <param name="graphics">The Graphics currently in use.</param>
            /// <param name="displayInfo">The Information about the data bindings.</param>
            /// <param name="bounds">The bounds currently in use/forse.</param>
            /// <param name="font">The font to be used.</param>
            /// <param name="color">The color to be used.</param>
            /// <param name="format">The string format that shall be taken into account.</param>
            public NodeIconTextDrawer(Graphics graphics, TestSuiteUtil.DataSourceDisplayInfo displayInfo, Rectangle bounds, Font font, Color color, StringFormat format)
            {
                this.graphics = graphics;
                this.displayInfo = displayInfo;
                this.bounds = bounds;
                this.font = font;
                this.color = color;
                this.format = format;
            }

            /// <summary>
            /// Draws data source connector name, iteration count and run mode icon and its text.
            /// </summary>
            public void DrawNodeIconText()
            {
                var info = displayInfo;
                // If none of those are available we don't need to draw them.
                if (info.rowCount < 0 && info.iterCount < 2 && string.IsNullOrEmpty(info.AdditionalText))
                {
                    return;
                }

                using (var brush = new SolidBrush(color))
                {
                    var cursor = new PointF(bounds.X, bounds.Y);

                    if (info.rowCount >= 0)
                    {
                        cursor = DrawText(info.DataSourceConnectorName, brush, cursor);
                        cursor = DrawIcon(cursor, Ranorex.Controls.Images.DataBinding_DataIteration16);
                        cursor = DrawText(info.RowDisplayText + info.rowCount + info.AdditionalText, brush, cursor);
                    }
                    else
                    {
                        cursor = DrawText(info.AdditionalText, brush, cursor);
                    }

                    if (info.rowCount >= 0 || !string.IsNullOrEmpty(info.AdditionalText))
                    {
                        // If we are currently in iteration mode, add the separator.
                        if (info.iterCount > 1)
                        {
                            cursor = DrawText(info.rowIterSeparator, brush, cursor);
                        }
                    }

                    if (info.iterCount > 1)
                    {
                        cursor = DrawIcon(cursor, Ranorex.Controls.Images.DataBinding_RunIteration16);
                        cursor = DrawText(info.IterDisplayText + info.iterCount, brush, cursor);
                    }
                }
            }

            /// <summary>
            /// Draws an icon at the current cursor position and updates the cursor position.
            /// </summary>
            /// <param name="cursor">Position where the icon shall be displayed.</param>
            /// <param name="iconData">The icon that shall be drawn.</param>
            private PointF DrawIcon(PointF cursor, Image iconData)
            {
                graphics.DrawImage(iconData, (int)cursor.X, (int)cursor.Y, iconData.Width, iconData.Height);
                cursor.X += iconData.Width;
                return cursor;
            }

            /// <summary>
            /// Draws text at current position and updates the current position so that the next text can be displayed afterwards.
            /// </summary>
            /// <param name="text">The text that shall be displayed.</param>
            /// <param name="brush">The color in which the text shall be displayed.</param>
            /// <param name="cursor">Position where the text shall be displayed.</param>
            private PointF DrawText(string text, Brush brush, PointF cursor)
            {
                graphics.DrawString(text, font, brush, cursor);
                cursor.X += graphics.MeasureString(text, font, cursor, format).Width;
                return cursor;
            }
        }

        /// <summary>
        /// Represents a node text drawer.
        /// </summary>
        class NodeTextDrawer
        {
            private readonly StringFormat format;
            private readonly Graphics graphics;

            /// <summary>
            /// Creates a new instance of type NodeTextDrawer.
            /// </summary>
            /// <param name="graphics">The Graphics object currently in use.</param>
            /// <param name="format">The StringFormat that shall be taken into account (e.g. min. width).</param>
            public NodeTextDrawer(Graphics graphics, StringFormat format)
            {
                this.graphics = graphics;
                this.format = format;
            }

            /// <summary>
            /// Draws the text at given position.
            /// </summary>
            /// <param name="text">The text that shall be displayed.</param>
            /// <param name="font">The font that shall be used.</param>
            /// <param name="textColor">Color the text shall be displayed in.</param>
            /// <param name="pointF">Position the text shall be displayed at.</param>
            public PointF DrawNodeText(string text, Font font, Color textColor, PointF pointF)
            {
                using (var textBrush = new SolidBrush(textColor))
                {
                    graphics.DrawString(text, font, textBrush, pointF, format);
                    pointF.X += (int)graphics.MeasureString(text, font, pointF, format).Width;
                }
                return pointF;
            }
        }
        #endregion //Inits, Creates, Draw
    }
}
