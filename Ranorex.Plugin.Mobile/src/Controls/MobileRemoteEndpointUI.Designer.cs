namespace Ranorex.Plugin.Mobile.Controls
{
	partial class MobileRemoteEndpointUI
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MobileRemoteEndpointUI ) );
			this.cbApplication = new System.Windows.Forms.ComboBox();
			this.lDevice = new System.Windows.Forms.Label();
			this.lApplication = new System.Windows.Forms.Label();
			this.btnDeploy = new System.Windows.Forms.Button();
			this.buttonRefreshAppList = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cbApplication
			// 
			resources.ApplyResources( this.cbApplication, "cbApplication" );
			this.cbApplication.FormattingEnabled = true;
			this.cbApplication.Name = "cbApplication";
			this.cbApplication.SelectedIndexChanged += new System.EventHandler( this.cbApplication_SelectedIndexChanged );
			this.cbApplication.KeyDown += new System.Windows.Forms.KeyEventHandler( this.cbApplication_KeyDown );
			// 
			// lDevice
			// 
			resources.ApplyResources( this.lDevice, "lDevice" );
			this.lDevice.Name = "lDevice";
			// 
			// lApplication
			// 
			resources.ApplyResources( this.lApplication, "lApplication" );
			this.lApplication.Name = "lApplication";
			// 
			// btnDeploy
			// 
			resources.ApplyResources( this.btnDeploy, "btnDeploy" );
			this.btnDeploy.Name = "btnDeploy";
			this.btnDeploy.UseVisualStyleBackColor = true;
			this.btnDeploy.Click += new System.EventHandler( this.btnDeploy_Click );
			// 
			// buttonRefreshAppList
			// 
			resources.ApplyResources( this.buttonRefreshAppList, "buttonRefreshAppList" );
			this.buttonRefreshAppList.Image = global::Ranorex.Plugin.Mobile.MobileResources.Icons_Mobile_Refresh;
			this.buttonRefreshAppList.Name = "buttonRefreshAppList";
			this.buttonRefreshAppList.UseVisualStyleBackColor = true;
			this.buttonRefreshAppList.Click += new System.EventHandler( this.buttonRefreshAppList_Click );
			// 
			// deviceSelection1
			// 
			resources.ApplyResources( this.deviceSelection1, "deviceSelection1" );
			this.deviceSelection1.BackColor = System.Drawing.SystemColors.Window;
			this.deviceSelection1.DisplayErrors = true;
			this.deviceSelection1.Name = "deviceSelection1";
			this.deviceSelection1.Load += new System.EventHandler( this.deviceSelection1_Load );
			// 
			// MobileRemoteEndpointUI
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.buttonRefreshAppList );
			this.Controls.Add( this.deviceSelection1 );
			this.Controls.Add( this.btnDeploy );
			this.Controls.Add( this.lApplication );
			this.Controls.Add( this.lDevice );
			this.Controls.Add( this.cbApplication );
			this.Name = "MobileRemoteEndpointUI";
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.ComboBox cbApplication;
		private System.Windows.Forms.Label lDevice;
		private System.Windows.Forms.Label lApplication;
		private System.Windows.Forms.Button btnDeploy;
		private DeviceSelection deviceSelection1;
		private System.Windows.Forms.Button buttonRefreshAppList;
	}
}
