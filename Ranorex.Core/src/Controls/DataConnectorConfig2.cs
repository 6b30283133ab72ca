/*
 * Keeps the mask and label drop-downs of the connector config control in step with the data
 * cache's columns and writes the user's choices back to the connector. ShowColumnMasks is the
 * central refresh: it waits for the window handle, fetches columns through GetColumns, rebuilds
 * maskedColumnNames and LabelColumnName from the current selections (or from the connector on
 * first use), then repopulates both drop-downs with their change handlers detached. SaveConfigData
 * copies name, auto-load flag, checked masks and label column into the connector. User edits go
 * through OnDataConnectorConfigChangedInternal, which marks the config dirty once loaded and
 * raises DataConnectorConfigChanged.
 */
namespace Ranorex.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using Ranorex.Core;
	using Ranorex.Core.Data;

	partial class DataConnectorConfig : UserControl
	{
		internal List<string> MaskedColumnNames {
			get {
				return this.maskedColumnNames;
			}
			set {
				this.maskedColumnNames = value;
			}
		}

		internal string LabelColumnName { get; set;
		}

		/// <summary>
		/// Rebuilds the mask drop-down of a copied control straight away, without the handle check
		/// that ShowColumnMasks makes.
		/// </summary>
		internal void UpdateMaskOnCloning(ColumnCollection columns)
		{
			this.SetMaskedColumnsContent(columns);
			this.UpdateMaskedCheckboxState(columns);
		}

		internal void UpdateLabelOnCloning(ColumnCollection columns)
		{
			this.SetLabelColumnName();
			this.UpdateLabelCheckboxState(columns);
		}

		/// <summary>
		/// With no DataCache on the new control, the ConnectorName setter writes to the same text
		/// box, so both assignments end in the name field.
		/// </summary>
		internal virtual DataConnectorConfig CreateCopy(string newName)
		{
			return new DataConnectorConfig {
				TextBoxNameText = newName,
				ConnectorName = newName
			};
		}

		#region Public methods
		/// <summary>
		/// IsConfigLoaded is set only after the text box and checkbox are filled, so the
		/// TextChanged and CheckedChanged events raised here are ignored by
		/// OnDataConnectorConfigChanged(object, EventArgs) on a first load and don't mark the
		/// config dirty.
		/// </summary>
		public virtual void SetConfigData()
		{
			if (null != this.DataCache) {
				this.textBoxName.Text = this.DataCache.Connector.Name;
				this.checkBoxAutoLoad.Checked = this.DataCache.Connector.AutoLoad;
			}

			// Should ensure that this is true, otherwise mismatching IsReloadDataRequired flag and data source columns
			this.IsConfigLoaded = true;
		}

		public virtual void SaveConfigData()
		{
			if (null != this.DataCache) {
				// Selected information is stored in the DataConnector.
				this.DataCache.Connector.Name = this.textBoxName.Text;
				var autoLoad = this.checkBoxAutoLoad.Checked;

				// Only a switch from off to on requests a reload: stored false and checked true
				// sets the flag, while true to false does not.
				if (autoLoad && autoLoad != this.DataCache.Connector.AutoLoad) {
					// changed from false to true, need to reload
					this.IsReloadDataRequired = true;
				}

				this.DataCache.Connector.AutoLoad = autoLoad;

				// save masked columns in data connector
				this.dataCache.Connector.MaskedColumnNames.Clear();

				//Reload for the displayname in masked drop down(Name \ Name (xx columns))
				ShowColumnMasks();

				//add checked masked column in data connector
				foreach (var checkedItem in this.maskDropDown.CheckedItems) {
					// ShowColumnMasks has just rebuilt the drop-down from its own checked items
					// filtered to existing columns, so only names still present in the data source
					// are saved.
					this.dataCache.Connector.MaskedColumnNames.Add(checkedItem.ToString());
				}

				// Index 0 is the "no label column" placeholder, so only a higher index names a
				// real column; otherwise an empty string is stored.
				this.DataCache.Connector.LabelColumnName = (this.labelDropDown.SelectedIndex > 0)
					? this.labelDropDown.SelectedItem.ToString()
					: string.Empty;

				// Removes the "update mask" warning icon set by OnDataConnectorConfigChanged().
				this.maskWarningProvider.Clear();
			}

			this.IsConfigDirty = false;
		}

		public void ShowConfig()
		{
			this.ConfigControlsVisible(true);
			this.ShowColumnMasks();
		}

		/// <summary>
		/// If the control already shows an error, blinking is turned off so replacing the message
		/// does not blink again.
		/// </summary>
		public void SetInputError(Control control, string value)
		{
			if (!string.IsNullOrEmpty(this.errorProvider.GetError(control))) {
				this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			} else {
				this.errorProvider.BlinkStyle = ErrorBlinkStyle.BlinkIfDifferentError;
			}

			this.errorProvider.SetError(control, value);
			this.errorProvider.SetIconPadding(control, 0);
			this.errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
		}

		public void ClearAllInputErrors()
		{
			this.errorProvider.Clear();
		}

		public void ClearInputError(Control control)
		{
			this.errorProvider.SetError(control, string.Empty);
		}

		public void SaveDataConnector()
		{
			this.DataCache.Store();
		}
		#endregion

		/// <summary>
		/// Without a cache an empty collection is returned. When a reload is required the cache is
		/// cleared once and the flag reset, so later calls reuse the columns loaded afresh.
		/// </summary>
		internal ColumnCollection GetColumns()
		{
			if (this.dataCache == null) {
				return new ColumnCollection();
			}

			if (this.IsReloadDataRequired) {
				this.dataCache.ClearCache();
				this.IsReloadDataRequired = false;
			}

			return this.dataCache.Columns;
		}

		/// <summary>
		/// Expects maskedColumnNames to be filled already, as SetMaskedColumnsContent does before
		/// each call.
		/// </summary>
		internal void SetMaskDropDownItemChecked(ColumnCollection columns)
		{
			if (columns == null) {
				return;
			}

			foreach (var column in columns) {
				this.maskDropDown.Items.Add(column.Name);
				if (this.maskedColumnNames.Contains(column.Name)) {
					this.maskDropDown.SetItemChecked(column.Name, true);
				}
			}
		}

		/// <summary>
		/// With null or no columns it returns at once, leaving the list as UpdateLabelCheckboxState
		/// has just cleared it.
		/// </summary>
		internal void SetLabelDropDownItemChecked(ColumnCollection columns)
		{
			if (columns == null || columns.Count == 0) {
				return;
			}
			this.labelDropDown.Enabled = true;
			this.labelDropDown.Items.Add(CoreResources.NoLabelColumnSelectedText);
			foreach (var column in columns) {
				this.labelDropDown.Items.Add(column.Name);
			}

			// The stored label column is selected if listed, else the placeholder: items
			// [placeholder, "A", "B"] with LabelColumnName "B" selects index 2.
			this.labelDropDown.SelectedIndex = !string.IsNullOrWhiteSpace(this.LabelColumnName) && this.labelDropDown.Items.Contains(this.LabelColumnName) ? this.labelDropDown.Items.IndexOf(this.LabelColumnName) : 0;
		}

		/// <summary>
		/// Marks the name label and then throws, so callers must catch the ArgumentException to
		/// keep the dialog open.
		/// </summary>
		protected virtual void CheckInputRequirements()
		{
			if (string.IsNullOrEmpty(textBoxName.Text)) {
				this.SetInputError(this.labelName, CoreResources.DataConnectorConfigEmptyName);
				throw new ArgumentException(CoreResources.DataConnectorConfigEmptyName);
			}

			this.ClearInputError(this.labelName);
		}
		protected virtual void ConfigControlsVisible(bool visible)
		{
			this.ClearAllInputErrors();

			this.labelName.Visible = visible;
			this.textBoxName.Visible = visible;
			this.checkBoxAutoLoad.Visible = visible;
			this.maskContainer.Visible = visible;
		}

		/// <summary>
		/// Refreshes both drop-downs and puts a warning icon by the mask label asking the user to
		/// update masks after a config change.
		/// </summary>
		protected void OnDataConnectorConfigChanged()
		{
			if (this.IsConfigLoaded) {
				this.ShowColumnMasks();

				this.maskWarningProvider.SetIconAlignment(this.maskLabel, ErrorIconAlignment.MiddleLeft);
				this.maskWarningProvider.SetIconPadding(this.maskLabel, 0);
				this.maskWarningProvider.SetError(this.maskLabel, CoreResources.DataConnectorConfigUpdateMask);
			}

			OnDataConnectorConfigChangedInternal();
		}

		void DataConnectorConfig_HandleCreated(object sender, EventArgs e)
		{
			// Unsubscribes itself so the deferred refresh runs once per handle creation.
			this.HandleCreated -= DataConnectorConfig_HandleCreated;
			this.ShowColumnMasks();
		}

		void ShowColumnMasks()
		{
			// can't modify items if no handle exists
			if (!this.Created) {
				// Drop-down items can't be changed before the handle exists, so the refresh is
				// postponed to HandleCreated.
				this.HandleCreated += DataConnectorConfig_HandleCreated;
				return;
			}

			if (this.DataCache == null) {
				return;
			}

			var columns = this.GetColumns();

			this.SetMaskedColumnsContent(columns);
			this.UpdateMaskedCheckboxState(columns);

			this.SetLabelColumnName();
			this.UpdateLabelCheckboxState(columns);
		}

		/// <summary>
		/// Update masked column checkbox state,makes checkbox checked if masked.
		/// </summary>
		void UpdateMaskedCheckboxState(ColumnCollection columns)
		{
			// Detaching the handler keeps the programmatic rebuild from firing a change and
			// marking the config dirty.
			this.maskDropDown.SelectionChanged -= this.maskDropDown_SelectionChanged;
			this.maskDropDown.Items.Clear();
			this.SetMaskDropDownItemChecked(columns);
			this.maskDropDown.UpdateText();
			this.maskDropDown.SelectionChanged += this.maskDropDown_SelectionChanged;
		}

		private void UpdateLabelCheckboxState(ColumnCollection columns)
		{
			this.labelDropDown.SelectedIndexChanged -= this.labelDropDown_SelectionChanged;
			this.labelDropDown.Items.Clear();
			this.SetLabelDropDownItemChecked(columns);
			this.labelDropDown.SelectedIndexChanged += this.labelDropDown_SelectionChanged;
		}

		/// <summary>
		/// Sets the content of maskedColumnNames to either previously masked columns or connector's masked columns.
		/// </summary>
		void SetMaskedColumnsContent(ColumnCollection columns)
		{
			//if no content, get from connector
			if (this.maskedColumnNames == null) {
				// The first call copies the connector's saved masks; later calls take the
				// drop-down's checked items, so unsaved selections survive a refresh.
				this.maskedColumnNames = new List<string>(this.dataCache.Connector.MaskedColumnNames);
			} else {
				this.maskedColumnNames.Clear();
				foreach (var controlValue in this.maskDropDown.CheckedItems) {
					this.maskedColumnNames.Add(controlValue.ToString());
				}
			}

			//remove columns that does not exist in datasource
			foreach (var name in new List<string>(this.maskedColumnNames)) {
				if (!columns.Contains(name)) {
					this.maskedColumnNames.Remove(name);
				}
			}
		}

		/// <summary>
		/// Sets the content of labelColumnName to either previously set or connector's column name.
		/// </summary>
		private void SetLabelColumnName()
		{
			// Null means not yet initialized, while an empty string means "no label column" was
			// chosen.
			if (this.LabelColumnName == null) {
				this.LabelColumnName = this.dataCache.Connector.LabelColumnName;
			} else {
				this.LabelColumnName = (this.labelDropDown.SelectedIndex > 0) ? this.labelDropDown.SelectedItem.ToString() : string.Empty;
			}
		}

		/// <summary>
		/// Raises a change only when the checked set differs from the connector's saved masks:
		/// saved {A, B} with checked {B, A} is unchanged, checked {A} differs by count.
		/// </summary>
		void maskDropDown_SelectionChanged(object sender, EventArgs e)
		{
			var changed = false;
			var checkedItems = new HashSet<string>();
			foreach (var checkedItem in this.maskDropDown.CheckedItems) {
				checkedItems.Add(checkedItem.ToString());
			}

			if (checkedItems.Count != dataCache.Connector.MaskedColumnNames.Count) {
				changed = true;
			} else {
				foreach (var maskedColumnName in this.dataCache.Connector.MaskedColumnNames) {
					if (!checkedItems.Contains(maskedColumnName)) {
						changed = true;
						break;
					}
				}
			}
			if (changed) {
				OnDataConnectorConfigChangedInternal();
			}
		}

		void labelDropDown_SelectionChanged(object sender, EventArgs e)
		{
			this.LabelColumnName = (this.labelDropDown.SelectedIndex > 0)
				  ? this.labelDropDown.SelectedItem.ToString()
				  : string.Empty;
			OnDataConnectorConfigChangedInternal();
		}

		/// <summary>
		/// Builds the drop-down text and toggles Enabled: no columns disables it, checked "A" and
		/// "B" gives "A, B", none checked shows the "no column selected" text.
		/// </summary>
		private string DropDownFormat(ICollection checkedItemsCollection)
		{
			string sFormat;
			if (this.GetColumns().Count == 0) {
				this.maskDropDown.Enabled = false;
				sFormat = CoreResources.NoColumnsAvailableText;
			} else if (checkedItemsCollection.Count > 0) {
				this.maskDropDown.Enabled = true;
				sFormat = string.Empty;
				foreach (var itemChecked in checkedItemsCollection) {
					if (sFormat.Length > 0) {
						sFormat += ", ";
					}
					sFormat += itemChecked.ToString();
				}
			} else {
				this.maskDropDown.Enabled = true;
				sFormat = CoreResources.NoColumnSelectedText;
			}

			return sFormat;
		}

		private void OnDataConnectorConfigChangedInternal()
		{
			// Dirty is only set after the config was loaded, but the event is raised in either
			// case.
			if (this.IsConfigLoaded) {
				this.IsConfigDirty = true;
			}

			if (null != this.DataConnectorConfigChanged) {
				this.DataConnectorConfigChanged(this, EventArgs.Empty);
			}
		}

		#region Event handlers
		/// <summary>
		/// Handler for the name text box and auto-load checkbox; changes made before loading are
		/// ignored.
		/// </summary>
		private void OnDataConnectorConfigChanged(object sender, EventArgs e)
		{
			if (this.IsConfigLoaded) {
				this.OnDataConnectorConfigChanged();
			}
		}

		void TextBoxName_Enter(object sender, EventArgs e)
		{
			// The name is captured on focus entry so that a rename can be compared with the
			// previous name.
			this.OldTextBoxName = this.textBoxName.Text;
		}

		private void maskLabel_Click(object sender, EventArgs e)
		{
			
		}
		#endregion
	}
}
