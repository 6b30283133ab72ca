/*
 * Dialog that lets the user pick one repository entry, or nothing, from a RepositoryView tree.
 * Selection changes enable or disable OK. A committed selection clicks OK, and OK raises
 * RepositoryItemSelected and closes. A selection is acceptable when its first entry is a
 * RepositoryItem or RootedRepositoryFolder, or when NothingSelected holds. Handlers read
 * SelectedItem for the result, which is null in the nothing-selected case.
 */
using System;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
	using Button = System.Windows.Forms.Button;
	using Form = System.Windows.Forms.Form;
	/// <summary>
	/// Displays a tree of <see cref="RepositoryItem">Repository Items</see>.
	/// </summary>
	public class RepositoryItemSelectorForm : Form
	{
		private System.ComponentModel.IContainer components;
		private RepositoryView repoView;
		private Button buttonOk;
		private Button buttonCancel;

		public RepositoryItemSelectorForm()
		{
			InitializeComponent();
			// Both view events are wired after InitializeComponent has created repoView and before
			// the theme is applied.
			repoView.SelectionChanged += repoView_SelectionChanged;
			repoView.SelectionCommitted += repoView_SelectionCommitted;
			WinFormsThemeManager.Apply(this);
		}

		/// <summary>
		/// Fires, when a <see cref="RepositoryItem"/> or a <see cref="RootedRepositoryFolder"/> is selected.
		/// </summary>
		public event EventHandler RepositoryItemSelected;

		/// <summary>
		/// The <see cref="ElementRepository">Repostiory</see> that shall be displayed.
		/// </summary>
		public ElementRepository Repository
		{
			get { return repoView.Repository; }
			set
			{
				repoView.Repository = value;
			}
		}

		/// <summary>
		/// Indicates whether nothing in the <see cref="ElementRepository"/> is currently selected.
		/// </summary>
		public bool NothingSelected
		{
			get
			{
				// NothingSelected is true with no selected nodes, or when the selected node's
				// RanorexTreeNode carries a null Tag; the cast throws if the node's Tag is some
				// other type.
				if (repoView.TvRepo.SelectedNodes.Count == 0)
					return true;
                var selectedNode = repoView.TvRepo.SelectedNode;
				return selectedNode != null && selectedNode.Tag != null && ((RanorexTreeNode) selectedNode.Tag).Tag == null;
			}
		}



        /// <summary>
        /// Same null-Tag test as NothingSelected, but it needs exactly one selected node and is
        /// false when none is selected.
        /// </summary>
        public bool NoItemItemSelected
        {
            get
            {
                if (repoView.TvRepo.SelectedNodes.Count == 1)
                {
                    var selectedNode = repoView.TvRepo.SelectedNode;
                    if (selectedNode != null && selectedNode.Tag != null)
                    {
                        return ((RanorexTreeNode)selectedNode.Tag).Tag == null;
                    }
                }
                return false;

            }
        }

		/// <summary>
		/// Gets or sets the <see cref="RepositoryItem"/> that is currently selected.
		/// </summary>
		public RepositoryEntry SelectedItem
		{
			get
			{
				// Only the first selected entry counts; a plain folder or any other entry type
				// gives null.
				if (repoView.GetSelectedEntries().Count > 0)
				{
					var item = repoView.GetSelectedEntries()[0];
					if ((item is RepositoryItem) || (item is RootedRepositoryFolder))
						return item;
				}
				return null;
			}
			set
			{
				repoView.SelectRepositoryItem(value, false);
			}
		}

		private void repoView_SelectionCommitted(object sender, EventArgs e)
		{
			// Routes a committed selection through the same click handler as pressing OK.
			buttonOk.PerformClick();
		}

		private void repoView_SelectionChanged(object sender, RepositoryView.SelectionChangedEventArgs e)
		{
			buttonOk.Enabled = (SelectedItem != null || NothingSelected);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Raised before Close so handlers can still read SelectedItem from the view.
			OnRepositoryItemSelected();
			Close();
		}

		private void OnRepositoryItemSelected()
		{
			var handler = RepositoryItemSelected;
			if (handler != null)
			{
				// Repeats the SelectionChanged test so the event fires only for an acceptable
				// selection; the form closes either way.
				if ((SelectedItem != null || NothingSelected))
					handler(this, EventArgs.Empty);
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryItemSelectorForm));
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.repoView = new Ranorex.Controls.RepositoryView();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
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
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// repoView
			// 
			resources.ApplyResources(this.repoView, "repoView");
			this.repoView.BackColor = System.Drawing.Color.White;
			this.repoView.Name = "repoView";
			// 
			// RepositoryItemSelectorForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.repoView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "RepositoryItemSelectorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
