using System;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
	using ComboBox = System.Windows.Forms.ComboBox;

	/// <summary>
	/// The combo box of the editors that bind a value to a variable: text items, then one item per variable
	/// of the variable store (shown as "$name" in <see cref="VarColor"/>) and an entry that adds a new variable;
	/// the mouse-wheel filter leaves it out of hover scrolling.
	/// </summary>
	public class VarComboBox : ComboBox
	{
		/// <summary>
		/// The color of variable items.
		/// </summary>
		public static readonly Color VarColor = Color.FromArgb(0, 102, 204);

		/// <summary>
		/// The color of a value that stands for null.
		/// </summary>
		public static readonly Color NullValueColor = Color.Gray;

		private readonly VariableStore varStore;
		private readonly AddVariableItem addVariableItem = new AddVariableItem();
		private int minDropDownWidth;
		private int lastSelectedIndex = -1;

		/// <summary>
		/// Raised before the form that adds a variable is shown; the handler may change its default value.
		/// </summary>
		public event EventHandler<ShowingAddVariableFormEventArgs> ShowingAddVariableForm;

		/// <summary>
		/// A combo box without variables.
		/// </summary>
		public VarComboBox()
			: this(null)
		{
		}

		/// <summary>
		/// A combo box offering the variables of <paramref name="varStore"/> (none when null).
		/// </summary>
		public VarComboBox(VariableStore varStore)
		{
			this.varStore = varStore;
			DrawMode = DrawMode.OwnerDrawFixed;
			UpdateItems();
		}

		/// <summary>
		/// The smallest width of the drop-down list.
		/// </summary>
		public int MinDropDownWidth
		{
			get { return minDropDownWidth; }
			set
			{
				minDropDownWidth = value;
				if (DropDownWidth < value)
					DropDownWidth = value;
			}
		}

		/// <summary>
		/// The number of items that are plain text values (neither variables nor commands).
		/// </summary>
		public int TextItemCount
		{
			get
			{
				var count = 0;
				for (var i = 0; i < Items.Count; i++)
				{
					if (!IsFakeItem(i))
						count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Whether the item at <paramref name="index"/> is no text value: a variable, a command or no item at all.
		/// </summary>
		public bool IsFakeItem(int index)
		{
			if (index < 0 || index >= Items.Count)
				return true;
			var item = Items[index];
			return item is VarItemWrapper || item is CustomCommandValueWraper || item is AddVariableItem;
		}

		/// <summary>
		/// Reads the variables of the store again; text items stay.
		/// </summary>
		public void UpdateItems()
		{
			var selected = SelectedItem;
			BeginUpdate();
			try
			{
				for (var i = Items.Count - 1; i >= 0; i--)
				{
					if (Items[i] is VarItemWrapper || Items[i] is AddVariableItem)
						Items.RemoveAt(i);
				}
				if (varStore != null)
				{
					foreach (var name in varStore.VariableNames)
						Items.Add(new VarItemWrapper(name));
					Items.Add(addVariableItem);
				}
			}
			finally
			{
				EndUpdate();
			}
			if (selected != null && Items.Contains(selected))
				SelectedItem = selected;
		}

		/// <summary>
		/// Selects the variable <paramref name="name"/>; false when the store has no such variable.
		/// </summary>
		public bool SelectVariable(string name)
		{
			for (var i = 0; i < Items.Count; i++)
			{
				var item = Items[i] as VarItemWrapper;
				if (item != null && item.Name == new CaseInsensitiveString(name))
				{
					SelectedIndex = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Selects the item shown as <paramref name="text"/>, else shows the text.
		/// </summary>
		public void SelectComboItem(string text)
		{
			for (var i = 0; i < Items.Count; i++)
			{
				if (Items[i] != null && Items[i].ToString() == text)
				{
					SelectedIndex = i;
					return;
				}
			}
			if (DropDownStyle != ComboBoxStyle.DropDownList)
				Text = text;
		}

		/// <summary>
		/// The name of the selected variable, null when no variable is selected.
		/// </summary>
		public CaseInsensitiveString GetSelectedVariableName()
		{
			var item = SelectedItem as VarItemWrapper;
			return item != null ? item.Name : null;
		}

		/// <inheritdoc />
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			var item = SelectedIndex >= 0 ? Items[SelectedIndex] : null;
			var command = item as CustomCommandValueWraper;
			if (command != null)
			{
				SelectedIndex = lastSelectedIndex < Items.Count ? lastSelectedIndex : -1;
				command.Command();
				return;
			}
			if (item is AddVariableItem)
			{
				var previousText = lastSelectedIndex >= 0 && lastSelectedIndex < Items.Count && !IsFakeItem(lastSelectedIndex)
					? Items[lastSelectedIndex].ToString() : string.Empty;
				SelectedIndex = lastSelectedIndex < Items.Count ? lastSelectedIndex : -1;
				AddVariable(previousText);
				return;
			}
			lastSelectedIndex = SelectedIndex;
			base.OnSelectedIndexChanged(e);
		}

		/// <inheritdoc />
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0 && e.Index < Items.Count)
			{
				var item = Items[e.Index];
				var selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
				var color = selected ? SystemColors.HighlightText : item is VarItemWrapper ? VarColor : ForeColor;
				TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font ?? Font, e.Bounds, color,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}
			e.DrawFocusRectangle();
		}

		private void AddVariable(string defaultValue)
		{
			var args = new ShowingAddVariableFormEventArgs(defaultValue);
			ShowingAddVariableForm?.Invoke(this, args);
			using (var form = new AddVariableForm(varStore, args.InitalDefaultValue))
			{
				if (form.ShowDialog(FindForm()) == DialogResult.OK)
				{
					UpdateItems();
					SelectVariable(form.NewVarName);
				}
			}
		}

		/// <summary>
		/// The item of a variable.
		/// </summary>
		public class VarItemWrapper
		{
			/// <summary>
			/// Wraps the variable <paramref name="name"/>.
			/// </summary>
			public VarItemWrapper(CaseInsensitiveString name)
			{
				Name = name;
			}

			/// <summary>
			/// The variable's name.
			/// </summary>
			public CaseInsensitiveString Name { get; private set; }

			/// <inheritdoc />
			public override string ToString()
			{
				return "$" + Name;
			}
		}

		/// <summary>
		/// An item that runs a command when chosen instead of becoming the value.
		/// </summary>
		public class CustomCommandValueWraper
		{
			/// <summary>
			/// An item shown as <paramref name="text"/> that runs <paramref name="command"/>.
			/// </summary>
			public CustomCommandValueWraper(string text, Action command)
			{
				Text = text;
				Command = command;
			}

			/// <summary>
			/// The text of the item.
			/// </summary>
			public string Text { get; private set; }

			/// <summary>
			/// The command run when the item is chosen.
			/// </summary>
			public Action Command { get; private set; }

			/// <inheritdoc />
			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// The data of <see cref="ShowingAddVariableForm"/>.
		/// </summary>
		public class ShowingAddVariableFormEventArgs : EventArgs
		{
			/// <summary>
			/// Creates the data with the value the new variable starts with.
			/// </summary>
			public ShowingAddVariableFormEventArgs(string initalDefaultValue)
			{
				InitalDefaultValue = initalDefaultValue;
			}

			/// <summary>
			/// The default value the form starts with.
			/// </summary>
			public string InitalDefaultValue { get; set; }
		}

		private class AddVariableItem
		{
			public override string ToString()
			{
				return Properties.Resources.VariableEditorNewVariableName + "...";
			}
		}
	}
}
