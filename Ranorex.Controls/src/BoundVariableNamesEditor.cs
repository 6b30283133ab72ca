/*
 * Fills the property-grid drop-down with the standard values from the property's type converter
 * and preselects the entry that matches the property's current value. Each entry is owner-drawn:
 * names starting with "$" use the RxPathVar theme color, and the "As new variable..." entry is
 * drawn in italics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;

namespace Ranorex.Controls
{
	class BoundVariableNamesEditor : CustomDropDownEditor
	{
		protected override void OnListInitialize(ITypeDescriptorContext context) {
			this.List.DrawMode = DrawMode.OwnerDrawFixed;
			this.List.BackColor = WinFormsThemeManager.Get(ThemeColors.ControlBackground).Color;
			var currentvalue = GetCurrentValue(context);
			TypeConverter converter = context.PropertyDescriptor.Converter;
			foreach (var value in converter.GetStandardValues(context)) {
				string item = converter.ConvertToString(context, value);
				this.List.Items.Add(item);
				// The match compares against value.ToString(), not the converted item text. An
				// empty or unreadable current value selects nothing.
				if (!string.IsNullOrEmpty(currentvalue) && currentvalue == value.ToString()) {
					this.List.SelectedItem = item;
				}
			}

			this.List.DrawItem += OnListBoxDrawItem;
			// This runs before the base editor sizes the list, so the padding counts: with an
			// ItemHeight of 13 and 4 items, the list becomes 18*4+3 = 75 pixels high.
			this.List.ItemHeight += 5;
		}

		static void OnListBoxDrawItem(object sender, DrawItemEventArgs e) {
			e.DrawBackground();
			e.Graphics.FillRectangle(WinFormsThemeManager.Get(ThemeColors.ControlBackground).Brush, e.Bounds);
			e.DrawFocusRectangle();
			if (e.Index >= 0) {
				Brush fore;
				var item = (sender as ListBox).Items[e.Index].ToString();

				if (item.StartsWith("$", StringComparison.InvariantCultureIgnoreCase)) {
					fore = WinFormsThemeManager.Get(ThemeColors.RxPathVar).Brush;
				} else {
					fore = WinFormsThemeManager.Get(ThemeColors.ControlForeground).Brush;
				}

				Font font;
				if (item == "As new variable...") {
					font = new Font(e.Font, FontStyle.Italic);
				} else {
					font = e.Font;
				}
				StringFormat sf = new StringFormat();
				sf.Trimming = StringTrimming.EllipsisCharacter;
				e.Graphics.DrawString(item, font, fore, e.Bounds, sf);
				sf.Dispose();
			};
		}
	}
}
