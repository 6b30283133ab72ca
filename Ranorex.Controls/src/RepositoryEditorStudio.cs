/*
 * Hosts a repository editor under a toolbar of image buttons and turns left clicks on them into
 * editor actions: the about box, the configuration dialog and tracking. The constructor builds the
 * controls, hands the editor's "new" menu to the add button, and subscribes to the editor's view
 * model and the remote plugin service. After that, the track button's visibility follows the
 * editor's read-only state, and its enabled state follows whether the active root is remote. The
 * theme is applied last, once every control exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Remote.Service;
using Ranorex.Plugin.Mobile;

namespace Ranorex.Controls
{
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
	/// <summary>
	/// Toolbar host around a RepositoryEditor, with logo, add, track and settings buttons above it.
	/// </summary>
	public class RepositoryEditorStudio : UserControl
	{
		/// <summary>
		/// Disposed in Dispose, and only when it is not null.
		/// </summary>
		private IContainer components;
		private ImageButton imageButtonSettings;
		private PictureBox pictureBoxRanorex;
        /// <summary>
        /// Public, so hosting code can call the editor directly. It is created in
        /// InitializeComponent, so it is null before that call.
        /// </summary>
        public RepositoryEditor repositoryEditor;
        private ImageButtonNewDropDown imageButtonNew;
        private ImageButtonNewDropDown imageButtonTrack;

		public RepositoryEditorStudio()
		{
			this.InitializeComponent();
            // Must run after InitializeComponent, which creates repositoryEditor and leaves this
            // menu set to null.
            imageButtonNew.LeftClickContextMenu = repositoryEditor.ContextMenuStripNew;
            repositoryEditor.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            RemotePluginService.Instance.ActiveRootChanged.Subscribe(RootChanged);
            // Applies the current root state once, because the subscription only reacts to later
            // changes.
            RootChanged(null, EventArgs.Empty);
			// Runs after the subscriptions and the initial root check, so the theme sees the
			// controls in their final state.
			WinFormsThemeManager.Apply(this);
		}

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The track button is hidden while the editor is read-only, and shown again when that
            // ends.
            if (e.PropertyName == nameof(repositoryEditor.IsReadOnly))
            {
                imageButtonTrack.Visible = !repositoryEditor.IsReadOnly;
            }
        }

		/// <summary>
		/// This handler and the settings and track handlers act only on the left button. Right and
		/// middle clicks do nothing.
		/// </summary>
		private void pictureBoxRanorex_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				AboutBox.ShowModal(this);
		}

		private void imageButtonSettings_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				repositoryEditor.ShowConfigurationDialog();
		}

		private void imageButtonTrack_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			    repositoryEditor.StartTracking();
		}

		/// <summary>
		/// Ignores both arguments, which lets the constructor call it directly with null and
		/// EventArgs.Empty.
		/// </summary>
		private void RootChanged(object sender, EventArgs e)
		{
            // Tracking stays disabled while the active root is a remote one.
            imageButtonTrack.Enabled = !RemotePluginService.Instance.IsCurrentRootARemote;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// When disposing is false, only the base class cleanup runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryEditorStudio));
            this.pictureBoxRanorex = new System.Windows.Forms.PictureBox();
            this.imageButtonTrack = new ImageButtonNewDropDown();
            this.imageButtonNew = new ImageButtonNewDropDown();
            this.imageButtonSettings = new ImageButton();
            this.repositoryEditor = new Ranorex.Controls.RepositoryEditor();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRanorex)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxRanorex
            // 
            resources.ApplyResources(this.pictureBoxRanorex, "pictureBoxRanorex");
            this.pictureBoxRanorex.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxRanorex.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxRanorex.Image = global::Ranorex.Controls.Images.Logo80x24;
            this.pictureBoxRanorex.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBoxRanorex_MouseClick);
            this.pictureBoxRanorex.Name = "pictureBoxRanorex";
            this.pictureBoxRanorex.TabStop = false;
            // 
            // imageButtonTrack
            // 
            resources.ApplyResources(this.imageButtonTrack, "imageButtonTrack");
            this.imageButtonTrack.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonTrack.ImageDisabled = global::Ranorex.Controls.Images.Repository_TrackDisabled110x35;
            this.imageButtonTrack.ImageHover = global::Ranorex.Controls.Images.Repository_TrackOver110x35;
            this.imageButtonTrack.ImageSelected = global::Ranorex.Controls.Images.Repository_TrackOver110x35;
            this.imageButtonTrack.ImageStandard = global::Ranorex.Controls.Images.Repository_TrackInactive110x35;
            this.imageButtonTrack.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imageButtonTrack_MouseClick);
            this.imageButtonTrack.Name = "imageButtonTrack";
            this.imageButtonTrack.PreferSelectedOverHover = false;
            // 
            // imageButtonNew
            // 
            resources.ApplyResources(this.imageButtonNew, "imageButtonNew");
            this.imageButtonNew.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonNew.ImageDisabled = global::Ranorex.Controls.Images.AddDisabled110x35;
            this.imageButtonNew.ImageHover = global::Ranorex.Controls.Images.AddOver110x35;
            this.imageButtonNew.ImageSelected = global::Ranorex.Controls.Images.AddOver110x35;
            this.imageButtonNew.ImageStandard = global::Ranorex.Controls.Images.AddInactive110x35;
            this.imageButtonNew.LeftClickContextMenu = null;
            this.imageButtonNew.Name = "imageButtonNew";
            this.imageButtonNew.PreferSelectedOverHover = false;
            // 
            // imageButtonSettings
            // 
            resources.ApplyResources(this.imageButtonSettings, "imageButtonSettings");
            this.imageButtonSettings.BackColor = System.Drawing.Color.Transparent;
            this.imageButtonSettings.ImageDisabled = global::Ranorex.Controls.Images.SettingsDisabled110x35;
            this.imageButtonSettings.ImageHover = global::Ranorex.Controls.Images.SettingsOver110x35;
            this.imageButtonSettings.ImageSelected = global::Ranorex.Controls.Images.SettingsOver110x35;
            this.imageButtonSettings.ImageStandard = global::Ranorex.Controls.Images.SettingsInactive110x35;
            this.imageButtonSettings.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imageButtonSettings_MouseClick);
            this.imageButtonSettings.Name = "imageButtonSettings";
            this.imageButtonSettings.PreferSelectedOverHover = false;
            // 
            // repositoryEditor
            // 
            resources.ApplyResources(this.repositoryEditor, "repositoryEditor");
            this.repositoryEditor.BackColor = System.Drawing.Color.Transparent;
            this.repositoryEditor.HostMode = HostMode.StudioWithoutProject;
            this.repositoryEditor.InstantTrackingEnabled = false;
            this.repositoryEditor.IsDetailGridVisible = false;
            this.repositoryEditor.IsReadOnly = false;
            this.repositoryEditor.Name = "repositoryEditor";
            this.repositoryEditor.ShowAddItems = false;
            this.repositoryEditor.ShowLoad = true;
            this.repositoryEditor.ShowSave = true;
            this.repositoryEditor.ShowToolStripButtonTrack = false;
            this.repositoryEditor.UseLinkRepoExtern = false;
            // 
            // RepositoryEditorStudio
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImage = global::Ranorex.Controls.Images.TopAccentBackground4000x40;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.imageButtonTrack);
            this.Controls.Add(this.imageButtonNew);
            this.Controls.Add(this.pictureBoxRanorex);
            this.Controls.Add(this.imageButtonSettings);
            this.Controls.Add(this.repositoryEditor);
            this.DoubleBuffered = true;
            this.Name = "RepositoryEditorStudio";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRanorex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
