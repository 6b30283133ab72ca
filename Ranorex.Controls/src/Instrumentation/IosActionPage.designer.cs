using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls.Instrumentation
{
    using CheckBox = System.Windows.Forms.CheckBox;
    using RadioButton = System.Windows.Forms.RadioButton;
    partial class IosActionPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IosActionPage));
            this.checkBoxDeployService = new CheckBox();
            this.checkBoxDeployBrowser = new CheckBox();
            this.radioButtonDeployRanorexApps = new RadioButton();
            this.radioButtonInstrument = new RadioButton();
            this.label1 = new Label();
            this.selectIosDevice = new SelectIosDevice();
            this.checkBoxUninstall = new CheckBox();
            this.linkGuide = new LinkLabel();
            this.SuspendLayout();
            // 
            // checkBoxDeployService
            // 
            resources.ApplyResources(this.checkBoxDeployService, "checkBoxDeployService");
            this.checkBoxDeployService.Name = "checkBoxDeployService";
            this.checkBoxDeployService.UseVisualStyleBackColor = true;
            this.checkBoxDeployService.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // checkBoxDeployBrowser
            // 
            resources.ApplyResources(this.checkBoxDeployBrowser, "checkBoxDeployBrowser");
            this.checkBoxDeployBrowser.Name = "checkBoxDeployBrowser";
            this.checkBoxDeployBrowser.UseVisualStyleBackColor = true;
            this.checkBoxDeployBrowser.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // radioButtonDeployRanorexApps
            // 
            resources.ApplyResources(this.radioButtonDeployRanorexApps, "radioButtonDeployRanorexApps");
            this.radioButtonDeployRanorexApps.Name = "radioButtonDeployRanorexApps";
            this.radioButtonDeployRanorexApps.TabStop = true;
            this.radioButtonDeployRanorexApps.UseVisualStyleBackColor = true;
            this.radioButtonDeployRanorexApps.CheckedChanged += new System.EventHandler(this.HandleRadioButtonDeployAppsCheckedChanged);
            // 
            // radioButtonInstrument
            // 
            resources.ApplyResources(this.radioButtonInstrument, "radioButtonInstrument");
            this.radioButtonInstrument.Checked = true;
            this.radioButtonInstrument.Name = "radioButtonInstrument";
            this.radioButtonInstrument.TabStop = true;
            this.radioButtonInstrument.UseVisualStyleBackColor = true;
            this.radioButtonInstrument.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // selectIosDevice
            // 
            resources.ApplyResources(this.selectIosDevice, "selectIosDevice");
            this.selectIosDevice.Name = "selectIosDevice";
            this.selectIosDevice.SelectedChanged += new System.EventHandler(this.HandleUIChange);
            this.selectIosDevice.IsFetchingChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // checkBoxUninstall
            // 
            resources.ApplyResources(this.checkBoxUninstall, "checkBoxUninstall");
            this.checkBoxUninstall.Name = "checkBoxUninstall";
            this.checkBoxUninstall.UseVisualStyleBackColor = true;
            this.checkBoxUninstall.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // linkGuide
            // 
            this.linkGuide.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.linkGuide, "linkGuide");
            this.linkGuide.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkGuide.LinkColor = Color.FromArgb(63, 169, 245);
            this.linkGuide.Name = "linkGuide";
            this.linkGuide.TabStop = true;
            this.linkGuide.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.linkGuide.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkGuide_LinkClicked);
            // 
            // IosActionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.linkGuide);
            this.Controls.Add(this.checkBoxUninstall);
            this.Controls.Add(this.selectIosDevice);
            this.Controls.Add(this.checkBoxDeployService);
            this.Controls.Add(this.checkBoxDeployBrowser);
            this.Controls.Add(this.radioButtonDeployRanorexApps);
            this.Controls.Add(this.radioButtonInstrument);
            this.Controls.Add(this.label1);
            this.Name = "IosActionPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private RadioButton radioButtonDeployRanorexApps;
        private RadioButton radioButtonInstrument;
        private Label label1;
        private CheckBox checkBoxDeployBrowser;
        private CheckBox checkBoxDeployService;
        private SelectIosDevice selectIosDevice;
        private CheckBox checkBoxUninstall;
        private System.Windows.Forms.LinkLabel linkGuide;
    }
}
