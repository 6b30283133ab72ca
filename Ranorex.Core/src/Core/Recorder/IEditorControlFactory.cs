/*
 * Builds the WinForms controls that edit list-view cells. Each one is returned as a plain Control,
 * and most are placed at a given Rectangle. IRecordItem.CreateEditorControl receives this factory,
 * so record items get their editors through it. The combo-box variants also take a
 * CaseInsensitiveString variable name and a withVariables flag.
 */
using Ranorex.Core.Remote;
using Ranorex.Core.Remoting;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Core.Recorder
{
	/// <summary>UI internal factory interface to create ListView editor controls</summary>
	internal interface IEditorControlFactory
	{
        /// <summary>
        /// The overloads grow by appending parameters: first values, then displayMember and
        /// extButtonText, then dropDownOnly.
        /// </summary>
        Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, bool withVariables, Control dropDown, EventHandler extButtonClicked);

        Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked);
		Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked, string displayMember, string extButtonText);
		Control CreateCustomEditComboBox(string selectedText, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, Control dropDown, EventHandler extButtonClicked, string displayMember, string extButtonText, bool dropDownOnly);

		/// <summary>
		/// With only the first three arguments, values is null, withVariables is true and
		/// dropDownOnly is false.
		/// </summary>
		Control CreateEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values = null, bool withVariables = true, bool dropDownOnly = false);
		Control CreateEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, IEnumerable values, bool withVariables, bool dropDownOnly, string displayMember);

		Control CreateEditTextBox(string text, Rectangle rectangle);
		Control CreateLabelExt(string text, Rectangle rectangle, EventHandler extButtonClicked);
		Control CreateLabelImgExt(Bitmap image, string text, Rectangle rectangle, EventHandler extButtonClicked);
		Control CreateNonEditableLabel(string text, Rectangle rectangle);

		/// <summary>
		/// Takes values as a dictionary from string keys to RemotePlatform rather than as a plain
		/// IEnumerable.
		/// </summary>
		Control CreatePlatformHintEditComboBox(string text, CaseInsensitiveString variableName, Rectangle rectangle, Dictionary<string, RemotePlatform> values, bool withVariables, bool dropDownOnly);
		/// <summary>
		/// Unlike the other methods it takes no Rectangle; it gets the list-view sub-item, the
		/// record item and a platform instead.
		/// </summary>
		Control CreateDeviceSelectionControl(string bindTarget, string unboundValue, ListViewItem.ListViewSubItem subItem, RecordItem item, RemotePlatform platform);
	}
}
