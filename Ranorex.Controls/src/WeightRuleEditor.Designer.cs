namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	partial class WeightRuleEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeightRuleEditor));
			this.comboBoxCap = new System.Windows.Forms.ComboBox();
			this.textBoxRuleName = new System.Windows.Forms.TextBox();
			this.comboBoxAttr = new System.Windows.Forms.ComboBox();
			this.radioButtonAll = new System.Windows.Forms.RadioButton();
			this.radioButtonAny = new System.Windows.Forms.RadioButton();
			this.groupBoxRuleSettings = new System.Windows.Forms.GroupBox();
			this.linkLabelAttrOverview = new System.Windows.Forms.LinkLabel();
			this.numWeight = new System.Windows.Forms.NumericUpDown();
			this.labelWeight = new System.Windows.Forms.Label();
			this.groupBoxCondMatch = new System.Windows.Forms.GroupBox();
			this.labelCap = new System.Windows.Forms.Label();
			this.labelAttr = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxConds = new System.Windows.Forms.GroupBox();
			this.panelConds = new System.Windows.Forms.Panel();
			this.buttonAddCond = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxRuleSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numWeight)).BeginInit();
			this.groupBoxCondMatch.SuspendLayout();
			this.groupBoxConds.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxCap
			// 
			resources.ApplyResources(this.comboBoxCap, "comboBoxCap");
			this.comboBoxCap.DisplayMember = "Name";
			this.comboBoxCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCap.FormattingEnabled = true;
			this.comboBoxCap.Name = "comboBoxCap";
			this.toolTip.SetToolTip(this.comboBoxCap, resources.GetString("comboBoxCap.ToolTip"));
			this.comboBoxCap.SelectedIndexChanged += new System.EventHandler(this.comboBoxCap_SelectedIndexChanged);
			this.comboBoxCap.TextChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// textBoxRuleName
			// 
			resources.ApplyResources(this.textBoxRuleName, "textBoxRuleName");
			this.textBoxRuleName.Name = "textBoxRuleName";
			this.textBoxRuleName.TextChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// comboBoxAttr
			// 
			resources.ApplyResources(this.comboBoxAttr, "comboBoxAttr");
			this.comboBoxAttr.DisplayMember = "Name";
			this.comboBoxAttr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAttr.FormattingEnabled = true;
			this.comboBoxAttr.Name = "comboBoxAttr";
			this.toolTip.SetToolTip(this.comboBoxAttr, resources.GetString("comboBoxAttr.ToolTip"));
			this.comboBoxAttr.SelectedIndexChanged += new System.EventHandler(this.comboBoxAttr_SelectedIndexChanged);
			this.comboBoxAttr.TextChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// radioButtonAll
			// 
			resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
			this.radioButtonAll.Checked = true;
			this.radioButtonAll.Name = "radioButtonAll";
			this.radioButtonAll.TabStop = true;
			this.radioButtonAll.UseVisualStyleBackColor = true;
			this.radioButtonAll.CheckedChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// radioButtonAny
			// 
			resources.ApplyResources(this.radioButtonAny, "radioButtonAny");
			this.radioButtonAny.Name = "radioButtonAny";
			this.radioButtonAny.UseVisualStyleBackColor = true;
			this.radioButtonAny.CheckedChanged += new System.EventHandler(this.OnValueChanged);
			// 
			// groupBoxRuleSettings
			// 
			resources.ApplyResources(this.groupBoxRuleSettings, "groupBoxRuleSettings");
			this.groupBoxRuleSettings.Controls.Add(this.linkLabelAttrOverview);
			this.groupBoxRuleSettings.Controls.Add(this.numWeight);
			this.groupBoxRuleSettings.Controls.Add(this.labelWeight);
			this.groupBoxRuleSettings.Controls.Add(this.groupBoxCondMatch);
			this.groupBoxRuleSettings.Controls.Add(this.labelCap);
			this.groupBoxRuleSettings.Controls.Add(this.labelAttr);
			this.groupBoxRuleSettings.Controls.Add(this.label1);
			this.groupBoxRuleSettings.Controls.Add(this.textBoxRuleName);
			this.groupBoxRuleSettings.Controls.Add(this.comboBoxCap);
			this.groupBoxRuleSettings.Controls.Add(this.comboBoxAttr);
			this.groupBoxRuleSettings.Name = "groupBoxRuleSettings";
			this.groupBoxRuleSettings.TabStop = false;
			// 
			// linkLabelAttrOverview
			// 
			this.linkLabelAttrOverview.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.linkLabelAttrOverview, "linkLabelAttrOverview");
			this.linkLabelAttrOverview.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelAttrOverview.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
			this.linkLabelAttrOverview.Name = "linkLabelAttrOverview";
			this.linkLabelAttrOverview.TabStop = true;
			this.linkLabelAttrOverview.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
			this.linkLabelAttrOverview.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAttrOverview_LinkClicked);
			// 
			// numWeight
			// 
			resources.ApplyResources(this.numWeight, "numWeight");
			this.numWeight.Maximum = new decimal(new int[] {
			999,
			0,
			0,
			0});
			this.numWeight.Name = "numWeight";
			this.toolTip.SetToolTip(this.numWeight, resources.GetString("numWeight.ToolTip"));
			this.numWeight.ValueChanged += new System.EventHandler(this.OnValueChanged);
			this.numWeight.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numWeight_OnKeyUp);
			// 
			// labelWeight
			// 
			resources.ApplyResources(this.labelWeight, "labelWeight");
			this.labelWeight.Name = "labelWeight";
			// 
			// groupBoxCondMatch
			// 
			resources.ApplyResources(this.groupBoxCondMatch, "groupBoxCondMatch");
			this.groupBoxCondMatch.Controls.Add(this.radioButtonAll);
			this.groupBoxCondMatch.Controls.Add(this.radioButtonAny);
			this.groupBoxCondMatch.Name = "groupBoxCondMatch";
			this.groupBoxCondMatch.TabStop = false;
			// 
			// labelCap
			// 
			resources.ApplyResources(this.labelCap, "labelCap");
			this.labelCap.Name = "labelCap";
			// 
			// labelAttr
			// 
			resources.ApplyResources(this.labelAttr, "labelAttr");
			this.labelAttr.Name = "labelAttr";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// groupBoxConds
			// 
			resources.ApplyResources(this.groupBoxConds, "groupBoxConds");
			this.groupBoxConds.Controls.Add(this.panelConds);
			this.groupBoxConds.Name = "groupBoxConds";
			this.groupBoxConds.TabStop = false;
			// 
			// panelConds
			// 
			resources.ApplyResources(this.panelConds, "panelConds");
			this.panelConds.Name = "panelConds";
			// 
			// buttonAddCond
			// 
			this.buttonAddCond.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
			resources.ApplyResources(this.buttonAddCond, "buttonAddCond");
			this.buttonAddCond.Image = Images.TestSuite_AddRun16;
			this.buttonAddCond.Name = "buttonAddCond";
			this.buttonAddCond.UseVisualStyleBackColor = true;
			this.buttonAddCond.Click += new System.EventHandler(this.buttonAddCond_Click);
			// 
			// WeightRuleEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxConds);
			this.Controls.Add(this.groupBoxRuleSettings);
			this.Name = "WeightRuleEditor";
			this.groupBoxRuleSettings.ResumeLayout(false);
			this.groupBoxRuleSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numWeight)).EndInit();
			this.groupBoxCondMatch.ResumeLayout(false);
			this.groupBoxCondMatch.PerformLayout();
			this.groupBoxConds.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ComboBox comboBoxCap;
		private System.Windows.Forms.TextBox textBoxRuleName;
		private System.Windows.Forms.ComboBox comboBoxAttr;
		private System.Windows.Forms.RadioButton radioButtonAll;
		private System.Windows.Forms.RadioButton radioButtonAny;
		private System.Windows.Forms.GroupBox groupBoxRuleSettings;
		private System.Windows.Forms.Label labelCap;
		private System.Windows.Forms.Label labelAttr;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxCondMatch;
		private System.Windows.Forms.GroupBox groupBoxConds;
		private System.Windows.Forms.Button buttonAddCond;
		private System.Windows.Forms.Panel panelConds;
		private System.Windows.Forms.NumericUpDown numWeight;
		private System.Windows.Forms.Label labelWeight;
		private System.Windows.Forms.LinkLabel linkLabelAttrOverview;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
