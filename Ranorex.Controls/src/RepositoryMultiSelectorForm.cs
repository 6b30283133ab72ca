/*
 * Dialog that lists repository entries and screenshots with check boxes so the user can choose
 * what to remove. The constructor hands the visible entries and screenshots to the view. Load
 * assigns the repository, expands the tree, syncs the three-state master box and then starts
 * listening to tree changes. The master box and the tree update each other, so each handler
 * detaches the other side's event while it runs. OK asks the view for the checked items and keeps
 * them for GetItemsToRemove.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Repository;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	using CheckBox = System.Windows.Forms.CheckBox;
	using Form = System.Windows.Forms.Form;
	public class RepositoryMultiSelectorForm : Form
	{
		private readonly ElementRepository repo;

		private System.ComponentModel.IContainer components;
		private MultiSelectorRepositoryView repoView;
		private Label Infolabel;
		private LinkLabel MoreInfoLabel;
		private Button buttonCancel;
		private Button buttonOk;
		private CheckBox SelectDeselectCheckBox;

		/// <summary>
		/// The repository is only stored here; the view receives it in the Load handler.
		/// </summary>
		public RepositoryMultiSelectorForm(Dictionary<RepositoryEntry, bool> visibleEntries, List<string> visibleScreenShots, ElementRepository repo)
		{
			InitializeComponent();
			repoView.VisibleEntries = visibleEntries;
			repoView.VisibleScreenShots = visibleScreenShots;
			this.repo = repo;
			WinFormsThemeManager.Apply(this);
		}

		/// <summary>
		/// Returns the collections captured by OK; if OK was never pressed they are the empty
		/// initial collections.
		/// </summary>
		public void GetItemsToRemove(out List<RepositoryEntry> entriesToRemove, out IDictionary<RepositoryEntry, List<string>> screenShotsToRemove)
		{
			entriesToRemove = this.entriesToRemove;
			screenShotsToRemove = this.screenShotsToRemove;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// F1 opens help but still falls through to base processing.
			if (keyData == Keys.F1)
			{
				HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuite);
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void repoView_TreeNodesChanged(object sender, TreeModelEventArgs e)
		{
			UpdateSelectDeselectCheckBox();
		}

		private void UpdateSelectDeselectCheckBox()
		{
			// Detached so setting CheckState below doesn't run
			// SelectDeselectCheckBox_CheckStateChanged, which would recheck every entry; finally
			// reattaches it even if the view throws.
			SelectDeselectCheckBox.CheckStateChanged -= SelectDeselectCheckBox_CheckStateChanged;
			try
			{
				// No checked entries gives Unchecked, no unchecked entries gives Checked, and a
				// mix gives Indeterminate.
				if (!repoView.HasCheckedEntries())
				{
					SelectDeselectCheckBox.CheckState = CheckState.Unchecked;
				}
				else
				{
					if (!repoView.HasUnCheckedEntries())
					{
						SelectDeselectCheckBox.CheckState = CheckState.Checked;
					}
					else
					{
						SelectDeselectCheckBox.CheckState = CheckState.Indeterminate;
					}
				}
			}
			finally
			{
				SelectDeselectCheckBox.CheckStateChanged += SelectDeselectCheckBox_CheckStateChanged;
			}
		}

		private void RepositoryMultiSelectorForm_Load(object sender, EventArgs e)
		{
			repoView.SuspendLayout();
			repoView.Repository = repo;

			repoView.ExpandAll();
			UpdateSelectDeselectCheckBox();
			// Subscribed only after the tree is filled, expanded and synced, so the initial load
			// doesn't trigger per-node updates.
			repoView.TreeNodesChanged += repoView_TreeNodesChanged;
			repoView.ResumeLayout();
		}

		private void SelectDeselectCheckBox_CheckStateChanged(object sender, EventArgs e)
		{
			// Detached so the mass check below doesn't call UpdateSelectDeselectCheckBox once per
			// changed node.
			repoView.TreeNodesChanged -= repoView_TreeNodesChanged;
			try
			{
				bool isChecked = false;
				//case: indeterminate state => invert the checked state
				if (this.SelectDeselectCheckBox.CheckState == CheckState.Indeterminate)
				{
					// Clicking a Checked three-state box moves it to Indeterminate, where Checked
					// still reads true, so isChecked becomes false and all entries are unchecked.
					isChecked = !this.SelectDeselectCheckBox.Checked;
				}
				else
				{
					isChecked = this.SelectDeselectCheckBox.Checked;
				}
				repoView.SetCheckedStateForEntries(isChecked);
				this.SelectDeselectCheckBox.Checked = isChecked;
				// Re-derives the box state from what the view actually reports after the change.
				UpdateSelectDeselectCheckBox();
			}
			finally
			{
				repoView.TreeNodesChanged += repoView_TreeNodesChanged;
			}
		}

		/// <summary>
		/// Returns the entries to remove.
		/// </summary>
		private List<RepositoryEntry> entriesToRemove = new List<RepositoryEntry>(0);

		/// <summary>
		/// Returns the screenshots to remove.
		/// </summary>
		private IDictionary<RepositoryEntry, List<string>> screenShotsToRemove =
			new Dictionary<RepositoryEntry, List<string>>(0);

		/// <summary>
		/// Collects the selected entries to remove and closes the dialog.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// The view fills both collections from the check states; DialogResult is set here
			// because buttonOk has none in the designer.
			repoView.GetItemsToRemove(out entriesToRemove, out screenShotsToRemove);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void MoreInfoLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			HelpService.ShowOnlineHelp(HelpKeywords.RanorexRepositoryCleanup);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryMultiSelectorForm));
			this.Infolabel = new System.Windows.Forms.Label();
			this.MoreInfoLabel = new System.Windows.Forms.LinkLabel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SelectDeselectCheckBox = new System.Windows.Forms.CheckBox();
			this.repoView = new Ranorex.Controls.MultiSelectorRepositoryView();
			this.SuspendLayout();
			// 
			// Infolabel
			// 
			resources.ApplyResources(this.Infolabel, "Infolabel");
			this.Infolabel.Name = "Infolabel";
			// 
			// MoreInfoLabel
			// 
			this.MoreInfoLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
			resources.ApplyResources(this.MoreInfoLabel, "MoreInfoLabel");
			this.MoreInfoLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.MoreInfoLabel.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
			this.MoreInfoLabel.Name = "MoreInfoLabel";
			this.MoreInfoLabel.TabStop = true;
			this.MoreInfoLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
			this.MoreInfoLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MoreInfoLabel_LinkClicked);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// SelectDeselectCheckBox
			// 
			resources.ApplyResources(this.SelectDeselectCheckBox, "SelectDeselectCheckBox");
			this.SelectDeselectCheckBox.Checked = true;
			this.SelectDeselectCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SelectDeselectCheckBox.Name = "SelectDeselectCheckBox";
			this.SelectDeselectCheckBox.ThreeState = true;
			this.SelectDeselectCheckBox.UseVisualStyleBackColor = true;
			this.SelectDeselectCheckBox.CheckStateChanged += new System.EventHandler(this.SelectDeselectCheckBox_CheckStateChanged);
			// 
			// repoView
			// 
			resources.ApplyResources(this.repoView, "repoView");
			this.repoView.BackColor = System.Drawing.Color.White;
			this.repoView.Name = "repoView";
			// 
			// RepositoryMultiSelectorForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.SelectDeselectCheckBox);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.MoreInfoLabel);
			this.Controls.Add(this.Infolabel);
			this.Controls.Add(this.repoView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "RepositoryMultiSelectorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.RepositoryMultiSelectorForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
