/*
 * Builds the in-place editor controls for cells of the recorder's action table. The overloads of
 * CreateCustomEditComboBox and CreateEditComboBox fill in defaults and end in the fullest form of
 * each: null values, display member and button text, and an editable drop-down. Fill then loads
 * any given values into the combo box and selects the bound variable, or the plain text when no
 * variable is selected. The variable store is fetched through the delegate each time a combo box
 * offers variables. Without variables the combo box gets null instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls
{
	/// <summary>
	/// Creates the in-place editors of the recorder's action table: value combo boxes offering the
	/// recording's variables, combo boxes with an extension button, text boxes and labels.
	/// </summary>
	internal sealed class RecordItemEditorControlFactory : IEditorControlFactory
	{
		/// <summary>
		/// Held as a delegate so each editor gets the store that is current when it is created.
		/// </summary>
		private readonly Func<VariableStore> variableStore;

		public RecordItemEditorControlFactory(Func<VariableStore> variableStore)
		{
			this.variableStore = variableStore;
		}

		public Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, bool withVariables, Control dropDown, EventHandler extButtonClicked)
		{
			return CreateCustomEditComboBox(selectedText, variableName, rectangle, null, withVariables, dropDown, extButtonClicked);
		}

		public Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked)
		{
			return CreateCustomEditComboBox(selectedText, variableName, rectangle, values, withVariables, dropDown, extButtonClicked, null, null);
		}

		public Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked, string displayMember, string extButtonText)
		{
			return CreateCustomEditComboBox(selectedText, variableName, rectangle, values, withVariables, dropDown, extButtonClicked, displayMember, extButtonText, false);
		}

		public Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked, string displayMember, string extButtonText, bool dropDownOnly)
		{
			// Passing null instead of the store is how a combo box is built without the variable
			// list.
			var combo = new ComboBoxExt(withVariables ? variableStore() : null, displayMember) { Bounds = rectangle, DropDown = dropDown };
			// Without a text the extension button keeps whatever text ComboBoxExt gives it.
			if (extButtonText != null)
				combo.ExtensionButton.Text = extButtonText;
			if (extButtonClicked != null)
				combo.ExtensionButton.Click += extButtonClicked;
			// Fill works on the inner combo box of the composite control.
			Fill(combo.ComboBox, selectedText, variableName, values, dropDownOnly);
			return combo;
		}

		public Control CreateEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values = null, bool withVariables = true, bool dropDownOnly = false)
		{
			return CreateEditComboBox(text, variableName, rectangle, values, withVariables, dropDownOnly, null);
		}

		public Control CreateEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, bool dropDownOnly, string displayMember)
		{
			// The drop-down is at least as wide as the cell it edits.
			var combo = new VarComboBox(withVariables ? variableStore() : null) { Bounds = rectangle, MinDropDownWidth = rectangle.Width };
			// A null or empty display member leaves the combo box showing its items' default text.
			if (!string.IsNullOrEmpty(displayMember))
				combo.DisplayMember = displayMember;
			Fill(combo, text, variableName, values, dropDownOnly);
			return combo;
		}

		public Control CreateEditTextBox(string text, Rectangle rectangle)
		{
			return new TextBox { Bounds = rectangle, Text = text, BorderStyle = BorderStyle.FixedSingle };
		}

		public Control CreateLabelExt(string text, Rectangle rectangle, EventHandler extButtonClicked)
		{
			// The same label with extension button, without an image.
			return CreateLabelImgExt(null, text, rectangle, extButtonClicked);
		}

		public Control CreateLabelImgExt(Bitmap image, string text, Rectangle rectangle, EventHandler extButtonClicked)
		{
			var label = new LabelExt { Bounds = rectangle };
			label.Label.Text = text;
			if (image != null)
				label.LeftImg = image;
			if (extButtonClicked != null)
				label.ExtButtonClicked += extButtonClicked;
			return label;
		}

		public Control CreateNonEditableLabel(string text, Rectangle rectangle)
		{
			// AutoEllipsis trims text that is too long for the cell instead of cutting it off.
			return new NonclickableLabel { Bounds = rectangle, Text = text, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
		}

		public Control CreatePlatformHintEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, Dictionary<string, RemotePlatform> values, bool withVariables, bool dropDownOnly)
		{
			// Only the platform names, which are the dictionary's keys, are offered; a null
			// dictionary gives a combo box with no preset values.
			return CreateEditComboBox(text, variableName, rectangle, values?.Keys.ToList(), withVariables, dropDownOnly);
		}

		public Control CreateDeviceSelectionControl(string bindTarget, string unboundValue, ListViewItem.ListViewSubItem subItem, RecordItem item, RemotePlatform platform)
		{
			// Endpoints of all plug-ins are flattened into one list of display names, in the order
			// the service returns them.
			var devices = RemotePluginService.Instance.GetAll().Values.SelectMany(endpoints => endpoints)
				.Select(endpoint => endpoint.Info.DisplayName.ToString()).ToList();
			// The combo box preselects the variable bound to bindTarget, falling back to the
			// unbound value, and stays editable with variables offered.
			return CreateEditComboBox(unboundValue, item.GetBoundVariableName(bindTarget), subItem.Bounds, devices, true);
		}

		private static void Fill(VarComboBox combo, string text, CaseInsensitiveString variableName, IEnumerable values, bool dropDownOnly)
		{
			if (values != null)
			{
				// Inserting at increasing positions keeps the given order and puts the values
				// ahead of any items the combo box already holds.
				var index = 0;
				foreach (var value in values)
					combo.Items.Insert(index++, value);
			}
			// DropDownList limits the choice to the list; DropDown also accepts typed text.
			combo.DropDownStyle = dropDownOnly ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			// A bound variable wins; the plain text is selected when no variable name is given or
			// SelectVariable reports no match.
			if (variableName == null || !combo.SelectVariable(variableName.ToString()))
				combo.SelectComboItem(text);
		}
	}
}
