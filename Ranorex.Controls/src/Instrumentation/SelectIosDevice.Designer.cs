namespace Ranorex.Controls.Instrumentation
{
  partial class SelectIosDevice
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectIosDevice));
      this.labelDevicesDesc = new System.Windows.Forms.Label();
      this.pictureBoxDeviceProgressIndicator = new System.Windows.Forms.PictureBox();
      this.buttonRefreshDevices = new System.Windows.Forms.Button();
      this.comboBoxSelectDevice = new System.Windows.Forms.ComboBox();
      this.labelDeploy = new System.Windows.Forms.Label();
      this.longToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.pbInfo = new System.Windows.Forms.PictureBox();
      this.lNoDevices = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceProgressIndicator)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbInfo)).BeginInit();
      this.SuspendLayout();
      // 
      // labelDevicesDesc
      // 
      this.labelDevicesDesc.AutoEllipsis = true;
      resources.ApplyResources(this.labelDevicesDesc, "labelDevicesDesc");
      this.labelDevicesDesc.ForeColor = System.Drawing.SystemColors.GrayText;
      this.labelDevicesDesc.Name = "labelDevicesDesc";
      // 
      // pictureBoxDeviceProgressIndicator
      // 
      resources.ApplyResources(this.pictureBoxDeviceProgressIndicator, "pictureBoxDeviceProgressIndicator");
      this.pictureBoxDeviceProgressIndicator.Image = Images.LoadAnimatedIcon16;
      this.pictureBoxDeviceProgressIndicator.Name = "pictureBoxDeviceProgressIndicator";
      this.pictureBoxDeviceProgressIndicator.TabStop = false;
      // 
      // buttonRefreshDevices
      // 
      resources.ApplyResources(this.buttonRefreshDevices, "buttonRefreshDevices");
      this.buttonRefreshDevices.Name = "buttonRefreshDevices";
      this.buttonRefreshDevices.UseVisualStyleBackColor = true;
      this.buttonRefreshDevices.Click += new System.EventHandler(this.HandleButtonRefreshDevicesClick);
      // 
      // comboBoxSelectDevice
      // 
      resources.ApplyResources(this.comboBoxSelectDevice, "comboBoxSelectDevice");
      this.comboBoxSelectDevice.DisplayMember = "DisplayName";
      this.comboBoxSelectDevice.FormattingEnabled = true;
      this.comboBoxSelectDevice.Name = "comboBoxSelectDevice";
      this.comboBoxSelectDevice.SelectedIndexChanged += new System.EventHandler(this.HandleComboBoxSelectDeviceSelectedIndexChanged);
      // 
      // labelDeploy
      // 
      resources.ApplyResources(this.labelDeploy, "labelDeploy");
      this.labelDeploy.Name = "labelDeploy";
      // 
      // longToolTip
      // 
      this.longToolTip.AutoPopDelay = 32000;
      this.longToolTip.InitialDelay = 100;
      this.longToolTip.ReshowDelay = 100;
      // 
      // pbInfo
      // 
      this.pbInfo.ErrorImage = Images.InfoGray16;
      this.pbInfo.Image = Images.InfoGray16;
      this.pbInfo.InitialImage = Images.InfoGray16;
      resources.ApplyResources(this.pbInfo, "pbInfo");
      this.pbInfo.Name = "pbInfo";
      this.pbInfo.TabStop = false;
      // 
      // lNoDevices
      // 
      resources.ApplyResources(this.lNoDevices, "lNoDevices");
      this.lNoDevices.BackColor = System.Drawing.SystemColors.Control;
      this.lNoDevices.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this.lNoDevices.Name = "lNoDevices";
      // 
      // SelectIosDevice
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lNoDevices);
      this.Controls.Add(this.pbInfo);
      this.Controls.Add(this.labelDevicesDesc);
      this.Controls.Add(this.pictureBoxDeviceProgressIndicator);
      this.Controls.Add(this.buttonRefreshDevices);
      this.Controls.Add(this.comboBoxSelectDevice);
      this.Controls.Add(this.labelDeploy);
      this.Name = "SelectIosDevice";
      this.Load += new System.EventHandler(this.SelectIosDevice_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceProgressIndicator)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbInfo)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label labelDevicesDesc;
    private System.Windows.Forms.PictureBox pictureBoxDeviceProgressIndicator;
    private System.Windows.Forms.Button buttonRefreshDevices;
    private System.Windows.Forms.ComboBox comboBoxSelectDevice;
    private System.Windows.Forms.Label labelDeploy;
    private System.Windows.Forms.ToolTip longToolTip;
    private System.Windows.Forms.PictureBox pbInfo;
    private System.Windows.Forms.Label lNoDevices;
  }
}
