using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Sharpdevelop;

namespace RxObjectRepository
{
	/// <summary>
	/// This is the main control of the ObjectRepository designer.
	/// </summary>
	public class ObjectRepositoryControl : System.Windows.Forms.UserControl
	{
		System.ComponentModel.IContainer components;
		private Ranorex.Controls.RepositoryEditorStudio repoEditorStudio;

		public ObjectRepositoryControl() {
            InitializeComponent();

            // The designer-created editor is configured right after InitializeComponent.
            // HostWindowService supplies its host window, and the intern/extern button is hidden.
            repoEditorStudio.repositoryEditor.HostWindowProvider = HostWindowService.Instance;
            repoEditorStudio.repositoryEditor.ShowInternExternButton = false;
            if (PluginManager.Instance.LoadedPlugins.Count < 1)
                // plugins may already have been loaded in unit-tests; therefore only load default ones here in non test environments
                PluginManager.Instance.LoadDefaultPlugins();

            // The properties menu item activates the workbench PropertyPad rather than showing a
            // grid inside this control.
            repoEditorStudio.repositoryEditor.ShowPropertiesMenuItem.Click += repositoryEditor_OpenStudioPropertyGrid;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // workaround for windows forms designer
            AutoScrollMinSize = Size.Empty;
            // Reset after base.OnLoad so these values override anything applied earlier, for
            // example by ApplyResources.
            AutoScroll = false;
        }

        public RepositoryEditor RepositoryEditor {
            get {
                return repoEditorStudio.repositoryEditor;
            }
        }

	    private static void repositoryEditor_OpenStudioPropertyGrid(object sender, EventArgs e)
	    {
	        WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(WorkbenchSingleton.Workbench.GetPad(typeof(PropertyPad)));
	    }

	    /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose. repoEditorStudio is
			// disposed as a child control by base.Dispose.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectRepositoryControl));
            this.repoEditorStudio = new Ranorex.Controls.RepositoryEditorStudio();
            this.SuspendLayout();
            // 
            // repoEditorStudio
            // 
            this.repoEditorStudio.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.repoEditorStudio, "repoEditorStudio");
            this.repoEditorStudio.Name = "repoEditorStudio";
            // 
            // ObjectRepositoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.repoEditorStudio);
            this.Name = "ObjectRepositoryControl";
            this.ResumeLayout(false);
		}
        #endregion
    }
}
