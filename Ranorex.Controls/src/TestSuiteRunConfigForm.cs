using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using Button = System.Windows.Forms.Button;
	using Form = System.Windows.Forms.Form;
	using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
	/// <summary>Dialog for adding, removing and renaming run configurations.</summary>
	public class TestSuiteRunConfigForm : Form
	{
		/// <summary>Constructor to create the GUI for the test suite run configuration form.</summary>
		/// <param name="testSuite">The test suite this run config form is created for.</param>
		/// <param name="selectedConfigIndex">Index of the config to select after showing the form.</param>
		public TestSuiteRunConfigForm(TestSuite testSuite, int selectedConfigIndex)
		{
			InitializeComponent();

			this.testSuite = testSuite;

			// make a copy of the test suite run configs we can adjust, inidcate our changes by setting the dirty flag
			foreach (TestSuiteRunConfig runConfig in testSuite.rcm.RunConfigurations)
				this.runConfigsCopy.Add (runConfig.CreateCopy ());

			FillConfigList();
			// The list box is sorted, so this index counts in name order. Setting it raises
			// SelectedIndexChanged. A value below -1 or past the last item throws
			// ArgumentOutOfRangeException.
			this.listBox.SelectedIndex = this.LastSelectedIndex = selectedConfigIndex;
			WinFormsThemeManager.Apply (this);
		}

		/// <summary>Index of the run configuration we last selected.</summary>
		public int LastSelectedIndex { get; private set; }

		/// <summary>The test suite's run configurations were modified.</summary>
		public bool IsDirty
		{
			get { return this.isDirty; }
		}

		/// <summary>Override here to send keyboard messages for testSuiteEntry label editing to the form.</summary>
		/// <param name="msg"><see cref="T:System.Windows.Forms.Message"/>.</param>
		/// <param name="keyData">Key data.</param>
		/// <returns>bool value.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// While a name is being edited, Enter and Escape end the edit here. Without this they
			// would reach AcceptButton or CancelButton and close the dialog.
			if (this.editing)
			{
				if (keyData == Keys.Escape)
				{
					this.EndLabelEdit(false);
					return true;
				}
				else if (keyData == Keys.Enter)
				{
					EndLabelEdit(true);
					return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>Populates the list of run configs.</summary>
		private void FillConfigList()
		{
			// Only the index is kept, not the item. If the item at that position changed, a
			// different name ends up selected. Out of range or -1 leaves nothing selected.
			int selIndex = this.listBox.SelectedIndex;
			this.listBox.BeginUpdate();
			this.listBox.Items.Clear();

			foreach (TestSuiteRunConfig rc in this.runConfigsCopy)
				this.listBox.Items.Add(rc.Name);

			this.listBox.EndUpdate();

			if (selIndex != -1 && selIndex < this.listBox.Items.Count)
				this.listBox.SelectedIndex = selIndex;

			// The rebuilt list can move items, so any open editor no longer sits over its entry.
			// The edit is discarded, not saved.
			EndLabelEdit(false);
			UpdateButtonState();
		}

		/// <summary>Event handler for the Add toolbar button.</summary>
		private void toolStripButtonAdd_Click(object sender, EventArgs e)
		{
			// The name is unique among the copies, so the new entry never collides. Renaming
			// starts at once so the user can replace the default name.
			string newName = TestSuite.RunConfigurationManager.MakeUniqueRunConfigName("TestRun", runConfigsCopy);

			// enter the name in copy collection
			this.runConfigsCopy.Add (new TestSuiteRunConfig(newName, this.testSuite));
			this.isDirty = true;

			// ...and in the listBox
			this.listBox.SelectedIndex = this.listBox.Items.Add(newName);
			this.BeginLabelEdit();
		}

		/// <summary>Ends in-place name editing.</summary>
		/// <param name="saveChanges">true if the new name should be saved, false otherwise.</param>
		private void EndLabelEdit(bool saveChanges)
		{
			// Repeated calls do nothing. Enter ends the edit, and the Leave that follows calls
			// this again.
			if (!this.editing)
				return;

			// The flag is cleared before the text box is hidden. Hiding the focused box can raise
			// Leave, and that nested call must return at once.
			this.editing = false;

			this.textBoxLabelEdit.Visible = false;
			this.toolStripButtonAdd.Enabled = true;
			this.toolStripButtonRemove.Enabled = true;

			if (!saveChanges)
				return;

			// An empty fixed name, or no change, keeps the old name without a message.
			string newName = TestSuiteRunConfig.GetRunConfigFixName(this.textBoxLabelEdit.Text);
			// This needs a selected item. BeginLabelEdit only opens the editor when one is
			// selected.
			string oldName = this.listBox.Items[this.listBox.SelectedIndex].ToString();
			if (newName != String.Empty && oldName != newName)
			{
				// A name already in use is rejected with a message box, and the old name stays.
				if (!IsNewNameUnique(newName))
					return;

				// update the lb entry
				this.RenameListBoxEntry(newName);

				// now re-sort and select the newly renamed entry
				listBox.SelectedItem = newName;

				// update the testsuite's runconfig entry, too
				this.runConfigsCopy[GetIndexOf(oldName)].Name = newName;
				this.isDirty = true;
			}
		}

		/// <summary>Renames the listbox entry.</summary>
		/// <param name="newName">The new name for the listbox entry.</param>
		private void RenameListBoxEntry(string newName)
		{
			// expensive, but results in a nicely sorted list
			// (neither simple sorting nor inline editing is supported)
			this.listBox.Items.Remove(this.listBox.SelectedItem);
			this.listBox.Items.Add(newName);
		}

		/// <summary>Check if new name is valid (non-existent with respect to existing runconfigs)</summary>
		/// <param name="newName">The name to check for uniqueness.</param>
		/// <returns>True if new name is valid, false otherwise.</returns>
		private bool IsNewNameUnique(string newName)
		{
			string usedText = TestSuite.RunConfigurationManager.GetRunConfigNameUsedString(newName, this.runConfigsCopy);
			if (usedText == null)
				return true;

			// name is not valid, but it doesn't really matter, so we'll just
			// alert the user and keep the old one.
			MessageBox.Show(usedText, TestSuiteUtil.PropertyDialogName, MessageBoxButtons.OK, MessageBoxIcon.Error);

			return false;
		}

		/// <summary>Initiates in-place renaming of the selected listbox entry.</summary>
		private void BeginLabelEdit()
		{
			if (this.editing || this.listBox.SelectedIndex == -1)
				return;

			this.editing = true;

			this.toolStripButtonAdd.Enabled = false;
			this.toolStripButtonRemove.Enabled = false;

			this.textBoxLabelEdit.Bounds = this.listBox.GetItemRectangle(this.listBox.SelectedIndex);
			this.textBoxLabelEdit.Text = this.listBox.SelectedItem.ToString();
			this.textBoxLabelEdit.Visible = true;
			this.textBoxLabelEdit.SelectAll();
			this.textBoxLabelEdit.Focus();
		}

		/// <summary>Click handler for the Remove Run Config toolbar button.</summary>
		private void toolStripButtonRemove_Click(object sender, EventArgs e)
		{
			if (this.listBox.Items.Count <= 1)  // the last run config CAN'T be removed
				return;

			// List box order is by name and copy order is by insertion. The unique name maps one
			// to the other.
			int oldIndex = GetIndexOf(this.listBox.SelectedItem.ToString());

			this.runConfigsCopy.RemoveAt(oldIndex);
			this.isDirty = true;

			FillConfigList();
			// The previous position is selected, or the first one when index 0 was removed.
			this.listBox.SelectedIndex = (oldIndex != 0) ? --oldIndex : 0;
		}

		/// <summary>Change handler for the selected run config listbox.</summary>
		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtonState();
			// A -1 from clearing the list is ignored, so LastSelectedIndex keeps the last real
			// selection.
			if (listBox.SelectedIndex != -1)
				LastSelectedIndex = listBox.SelectedIndex;
		}

		/// <summary>Updates button enabled state (remove only, add is always enabled).</summary>
		private void UpdateButtonState()
		{
			// The Remove button stays disabled whenever only one configuration is left, matching
			// the guard in the Remove handler.
			this.toolStripButtonRemove.Enabled = this.listBox.SelectedIndex != -1
				&& this.listBox.Items.Count > 1;  // the last run config CAN'T be removed
		}

		/// <summary>Event handler for textbox leave, used in conjunction with in-place renaming.</summary>
		private void textBoxLabelEdit_Leave(object sender, EventArgs e)
		{
			EndLabelEdit(true);
		}

		/// <summary>Event handler for the OK button.</summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// During an edit, OK only commits the name. A second click closes the dialog.
			if (!this.editing)
			{
				if (this.isDirty)
				{
					// remove old ones, as we're making valid adds now
					testSuite.rcm.ClearRunConfigs();

					// The copies are sorted only when LastSelectedIndex lies inside their range.
					// Otherwise they are added in creation order.
					if (LastSelectedIndex >= 0 && LastSelectedIndex < runConfigsCopy.Count)
					{
						// sort the run configs before adding them
						runConfigsCopy.Sort();
					}

					foreach (TestSuiteRunConfig suiteRunConfig in runConfigsCopy)
						testSuite.rcm.AddRunConfig(suiteRunConfig);
				}

				// If nothing changed, the suite is left untouched and the dialog still reports OK.
				DialogResult = DialogResult.OK;
				Close();
			}
			else
				EndLabelEdit(true);
		}

		/// <summary>Event handler for the context menu item for renaming.</summary>
		private void contextMenuItemRename_Click(object sender, EventArgs e)
		{
			this.BeginLabelEdit();
		}

		/// <summary>Handler for the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event of the <see cref="listBox"/> object.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e"></param>
		private void listBox_MouseDown(object sender, MouseEventArgs e)
		{
			this.goIntoEditMode = false;
			// Renaming is armed only by a left press on the entry at LastSelectedIndex. MouseUp
			// then starts it.
			int index = listBox.IndexFromPoint(e.Location);
			if (index > -1
				&& index == LastSelectedIndex
				&& e.Button == MouseButtons.Left)
				this.goIntoEditMode = true;
		}

		/// <summary>Handler for the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event of the <see cref="listBox"/> object.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e"></param>
		private void listBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (this.goIntoEditMode)
			{
				this.goIntoEditMode = false;
				this.BeginLabelEdit();
			}
		}

		/// <summary>Event handler for opening the context menu on the list box. </summary>
		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.EndLabelEdit(false);
			// Mouse.Position is in screen coordinates, so it must be converted to list box client
			// coordinates first.
			int index = this.listBox.IndexFromPoint(this.listBox.PointToClient(Mouse.Position));

			// Opening over empty space cancels the menu. SelectedIndex still becomes -1 below,
			// which clears the selection.
			if (index < 0)
				e.Cancel = true;
			this.listBox.SelectedIndex = index;
		}

		/// <summary>
		/// This returns the first copy with the given name, or -1. It relies on names being unique.
		/// </summary>
		private int GetIndexOf(string nameOfEntry)
		{
			for (int i = 0; i < this.runConfigsCopy.Count; i++)
			{
				if (this.runConfigsCopy[i].Name == nameOfEntry)
					return i;
			}
			return -1;
		}

		#region Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestSuiteRunConfigForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
			this.listBox = new System.Windows.Forms.ListBox();
			this.textBoxLabelEdit = new System.Windows.Forms.TextBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1.SuspendLayout();
			this.listBox.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAdd,
            this.toolStripButtonRemove});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// toolStripButtonAdd
			// 
			this.toolStripButtonAdd.Image = global::Ranorex.Controls.Images.TestSuite_AddRun16;
			resources.ApplyResources(this.toolStripButtonAdd, "toolStripButtonAdd");
			this.toolStripButtonAdd.Name = "toolStripButtonAdd";
			this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
			// 
			// toolStripButtonRemove
			// 
			this.toolStripButtonRemove.Image = global::Ranorex.Controls.Images.IconDelete16;
			resources.ApplyResources(this.toolStripButtonRemove, "toolStripButtonRemove");
			this.toolStripButtonRemove.Name = "toolStripButtonRemove";
			this.toolStripButtonRemove.Click += new System.EventHandler(this.toolStripButtonRemove_Click);
			// 
			// listBox
			// 
			resources.ApplyResources(this.listBox, "listBox");
			this.listBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox.Controls.Add(this.textBoxLabelEdit);
			this.listBox.FormattingEnabled = true;
			this.listBox.Name = "listBox";
			this.listBox.Sorted = true;
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			this.listBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseDown);
			this.listBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseUp);
			// 
			// textBoxLabelEdit
			// 
			this.textBoxLabelEdit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.textBoxLabelEdit, "textBoxLabelEdit");
			this.textBoxLabelEdit.Name = "textBoxLabelEdit";
			this.textBoxLabelEdit.Leave += new System.EventHandler(this.textBoxLabelEdit_Leave);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemRename});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// contextMenuItemRename
			// 
			this.contextMenuItemRename.Name = "contextMenuItemRename";
			resources.ApplyResources(this.contextMenuItemRename, "contextMenuItemRename");
			this.contextMenuItemRename.Click += new System.EventHandler(this.contextMenuItemRename_Click);
			// 
			// TestSuiteRunConfigForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ContextMenuStrip = this.contextMenuStrip;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.listBox);
			this.Controls.Add(this.toolStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TestSuiteRunConfigForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.listBox.ResumeLayout(false);
			this.listBox.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private readonly TestSuite testSuite;
		private bool isDirty;

		// used for in-place renaming of listbox entries
		private bool editing;
		private bool goIntoEditMode;
		private System.ComponentModel.IContainer components;
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButtonAdd;
		private ToolStripButton toolStripButtonRemove;
		private ListBox listBox;
		private Button buttonOk;
		private TextBox textBoxLabelEdit;
		private Button buttonCancel;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem contextMenuItemRename;

		/// <summary>
		/// Edits go only to these copies. The suite sees them only when OK is pressed with changes
		/// made.
		/// </summary>
		private readonly List<TestSuiteRunConfig> runConfigsCopy = new List<TestSuiteRunConfig>();
	}
}
