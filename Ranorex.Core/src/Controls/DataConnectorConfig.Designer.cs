namespace Ranorex.Controls
{
	partial class DataConnectorConfig
	{
		private System.ComponentModel.IContainer components;
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataConnectorConfig));
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.checkBoxAutoLoad = new System.Windows.Forms.CheckBox();
			this.maskContainer = new System.Windows.Forms.Panel();
			this.labelLabelTip = new System.Windows.Forms.Label();
			this.labelDropDown = new System.Windows.Forms.ComboBox();
			this.labelLabel = new System.Windows.Forms.Label();
			this.maskLabel = new System.Windows.Forms.Label();
			this.maskWarningProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.maskDropDown = new DropDownControl();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.maskContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maskWarningProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			resources.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			// 
			// textBoxName
			// 
			resources.ApplyResources(this.textBoxName, "textBoxName");
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.TextChanged += new System.EventHandler(this.OnDataConnectorConfigChanged);
			this.textBoxName.Enter += new System.EventHandler(this.TextBoxName_Enter);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// checkBoxAutoLoad
			// 
			resources.ApplyResources(this.checkBoxAutoLoad, "checkBoxAutoLoad");
			this.checkBoxAutoLoad.Checked = true;
			this.checkBoxAutoLoad.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAutoLoad.Name = "checkBoxAutoLoad";
			this.checkBoxAutoLoad.UseVisualStyleBackColor = true;
			this.checkBoxAutoLoad.CheckedChanged += new System.EventHandler(this.OnDataConnectorConfigChanged);
			// 
			// maskContainer
			// 
			resources.ApplyResources(this.maskContainer, "maskContainer");
			this.maskContainer.Controls.Add(this.labelLabelTip);
			this.maskContainer.Controls.Add(this.labelDropDown);
			this.maskContainer.Controls.Add(this.labelLabel);
			this.maskContainer.Controls.Add(this.maskDropDown);
			this.maskContainer.Controls.Add(this.maskLabel);
			this.maskContainer.Name = "maskContainer";
			// 
			// labelLabelTip
			// 
			resources.ApplyResources(this.labelLabelTip, "labelLabelTip");
			this.labelLabelTip.Name = "labelLabelTip";
			// 
			// labelDropDown
			// 
			resources.ApplyResources(this.labelDropDown, "labelDropDown");
			this.labelDropDown.BackColor = System.Drawing.Color.White;
			this.labelDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.labelDropDown.Name = "labelDropDown";
			// 
			// labelLabel
			// 
			resources.ApplyResources(this.labelLabel, "labelLabel");
			this.labelLabel.Name = "labelLabel";
			// 
			// maskLabel
			// 
			resources.ApplyResources(this.maskLabel, "maskLabel");
			this.maskLabel.Name = "maskLabel";
			this.maskLabel.Click += new System.EventHandler(this.maskLabel_Click);
			// 
			// maskWarningProvider
			// 
			this.maskWarningProvider.ContainerControl = this;
			resources.ApplyResources(this.maskWarningProvider, "maskWarningProvider");
			// 
			// maskDropDown
			// 
			resources.ApplyResources(this.maskDropDown, "maskDropDown");
			this.maskDropDown.AnchorSize = new System.Drawing.Size(362, 22);
			this.maskDropDown.BackColor = System.Drawing.Color.White;
			this.maskDropDown.DockSide = DropDownControl.eDockSide.Left;
			this.maskDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.maskDropDown.EditingControlDataGridView = null;
			this.maskDropDown.EditingControlFormattedValue = null;
			this.maskDropDown.EditingControlRowIndex = 0;
			this.maskDropDown.EditingControlValueChanged = false;
			this.maskDropDown.FormattingHandler = null;
			this.maskDropDown.Name = "maskDropDown";
			// 
			// DataConnectorConfig
			// 
			this.Controls.Add(this.maskContainer);
			this.Controls.Add(this.checkBoxAutoLoad);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelName);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "DataConnectorConfig";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.maskContainer.ResumeLayout(false);
			this.maskContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.maskWarningProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
