/*
 * Paints a grid text cell as a combo box with a drop-down button on its right edge, and edits it
 * through a DropDownControl. The system combo-box renderer is used when it is supported and the
 * theme manager is off. Otherwise the cell gets a flat background fill, a classic combo button and
 * a solid border. Text is then drawn over either look, in the theme's inactive colour when the
 * cell is read-only. The column type only installs this cell as its template.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    internal class CheckComboCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// When editing starts, the grid creates an editing control of this type instead of a plain
        /// text box.
        /// </summary>
        public override Type EditType { get { return typeof(DropDownControl); } }

        protected override void Paint(
          Graphics graphics,
          Rectangle clipBounds,
          Rectangle cellBounds,
          int rowIndex,
          DataGridViewElementStates cellState,
          object value,
          object formattedValue,
          string? errorText,
          DataGridViewCellStyle cellStyle,
          DataGridViewAdvancedBorderStyle? advancedBorderStyle,
          DataGridViewPaintParts paintParts)
        {
            // Width and height shrink by one pixel so the right and bottom edges of the drawing
            // fall inside the cell bounds.
            Rectangle rectangle = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 1, cellBounds.Height - 1);
            // The button is a fixed 18 pixels wide at the right edge; for a 100-pixel-wide cell at
            // X, the rectangle is 99 wide, so the button runs from X+81 to X+99.
            Rectangle buttonBounds = new Rectangle(rectangle.Right - 18, rectangle.Top, 18, rectangle.Height);
            var enabled = !this.ReadOnly;
            if (ComboBoxRenderer.IsSupported && !WinFormsThemeManager.IsEnabled)
            {
                ComboBoxState state = ComboBoxState.Normal;
                // Only an editable, selected cell is drawn in the hot state; a read-only cell
                // stays normal even when selected.
                if (enabled && (cellState & DataGridViewElementStates.Selected) > 0)
                    state = ComboBoxState.Hot;

                ComboBoxRenderer.DrawTextBox(graphics, rectangle, state);
                ComboBoxRenderer.DrawDropDownButton(graphics, buttonBounds, state);
            }
            else
            {
                // The brush is disposed once the background, button and border are drawn.
                using (var backgroundBrush = new SolidBrush(cellStyle.BackColor))
                {
                    var buttonState = enabled ? ButtonState.Normal : ButtonState.Inactive;
                    graphics.FillRectangle(backgroundBrush, rectangle);
                    ControlPaint.DrawComboButton(graphics, buttonBounds, buttonState);
                    ControlPaint.DrawBorder(graphics, rectangle, SystemColors.InactiveBorder, ButtonBorderStyle.Solid);
                }
            }

            // A null value paints as empty text rather than failing on ToString.
            var textToDraw = string.Empty;
            if (value != null)
                textToDraw = value.ToString();
            // The text stops 19 pixels short of the right edge, one pixel clear of the 18-pixel
            // button, so it never runs under the button.
            var textBounds = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - 19, rectangle.Height);
            // Long text is cut with an ellipsis on a single, vertically centred line.
            TextRenderer.DrawText(graphics, textToDraw, cellStyle.Font, textBounds, enabled ? WinFormsThemeManager.Text.Color : WinFormsThemeManager.InactiveText.Color, TextFormatFlags.WordEllipsis | TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
        }
    }

    internal sealed class CheckComboColumn : DataGridViewColumn
    {
        public CheckComboColumn()
        {
            // Every row the grid adds to this column clones this template, so each one gets a
            // combo-style cell.
            this.CellTemplate = new CheckComboCell();
        }
    }
}
