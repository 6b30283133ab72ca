/*
 * Shows a wizard page for choosing whether to install or uninstall the Chrome add-on, keeping the
 * choice in the ChromeOptions held by the base page. Reading ChromeProperties copies the Install
 * button's state into those options, so NextPage passes the current choice on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Utils;

namespace Ranorex.Controls
{
	internal class ChromeConfigPage : WizardPageControl
	{
		public ChromeConfigPage(ChromeOptions properties) : base(properties)
		{
			InitializeComponent();

			// by default install the Chromium plugin
			ChromeProperties.ActivateAddon = true;
		}

        public override WizardPageControl NextPage
        {
            get { return new ChromeResultPage(ChromeProperties); }
        }
		
		/// <summary>
		/// Finish stays disabled, so the wizard has to go through the result page.
		/// </summary>
		public override bool CanFinish { get { return false; } }

		#region Properties

		public ChromeOptions ChromeProperties
		{
			get
			{
				var opt = (ChromeOptions)Properties;
				// Each read refreshes ActivateAddon, so the options always match the radio buttons
				// at the moment they are read.
				opt.ActivateAddon = rbInstall.Checked;
				return opt;
			}
		}
		#endregion

		#region Remaining Designer code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton rbUninstall;
		private System.Windows.Forms.RadioButton rbInstall;
		private System.Windows.Forms.Label browserCaption;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		    ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChromeConfigPage));
		    this.rbUninstall = new System.Windows.Forms.RadioButton();
		    this.rbInstall = new System.Windows.Forms.RadioButton();
		    this.browserCaption = new System.Windows.Forms.Label();
		    this.SuspendLayout();
		    // 
		    // rbUninstall
		    // 
		    resources.ApplyResources(this.rbUninstall, "rbUninstall");
		    this.rbUninstall.Name = "rbUninstall";
		    this.rbUninstall.UseVisualStyleBackColor = true;
		    // 
		    // rbInstall
		    // 
		    resources.ApplyResources(this.rbInstall, "rbInstall");
		    this.rbInstall.Checked = true;
		    this.rbInstall.Name = "rbInstall";
		    this.rbInstall.TabStop = true;
		    this.rbInstall.UseVisualStyleBackColor = true;
		    // 
		    // browserCaption
		    // 
		    resources.ApplyResources(this.browserCaption, "browserCaption");
		    this.browserCaption.Name = "browserCaption";
		    // 
		    // ChromeConfigPage
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.BackColor = System.Drawing.SystemColors.Window;
		    this.Controls.Add(this.browserCaption);
		    this.Controls.Add(this.rbUninstall);
		    this.Controls.Add(this.rbInstall);
		    this.Name = "ChromeConfigPage";
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
		#endregion
	}
}
