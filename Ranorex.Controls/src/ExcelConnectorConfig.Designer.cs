namespace Ranorex.Controls
{
    partial class ExcelConnectorConfig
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
            if (disposing)
            {
                ActiveWorkbookContext?.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelConnectorConfig));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelWorksheet = new System.Windows.Forms.Label();
            this.comboBoxWorksheets = new System.Windows.Forms.ComboBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.comboBoxRange = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            // 
            // checkBoxAutoLoad
            // 
            resources.ApplyResources(this.checkBoxAutoLoad, "checkBoxAutoLoad");
            // 
            // maskContainer
            // 
            resources.ApplyResources(this.maskContainer, "maskContainer");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // labelWorksheet
            // 
            resources.ApplyResources(this.labelWorksheet, "labelWorksheet");
            this.labelWorksheet.Name = "labelWorksheet";
            // 
            // comboBoxWorksheets
            // 
            resources.ApplyResources(this.comboBoxWorksheets, "comboBoxWorksheets");
            this.comboBoxWorksheets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWorksheets.FormattingEnabled = true;
            this.comboBoxWorksheets.Name = "comboBoxWorksheets";
            this.comboBoxWorksheets.DropDown += new System.EventHandler(comboBoxWorksheets_DropDown);
            this.comboBoxWorksheets.SelectedIndexChanged += new System.EventHandler(comboBoxWorksheets_SelectedIndexChanged);
            this.comboBoxWorksheets.DropDownClosed += new System.EventHandler(comboBoxWorksheets_DropDownClosed);
            // 
            // labelRange
            // 
            resources.ApplyResources(this.labelRange, "labelRange");
            this.labelRange.Name = "labelRange";
            // 
            // comboBoxRange
            // 
            resources.ApplyResources(this.comboBoxRange, "comboBoxRange");
            this.comboBoxRange.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxRange.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxRange.FormattingEnabled = true;
            this.comboBoxRange.Name = "comboBoxRange";
            this.comboBoxRange.Sorted = true;
            this.comboBoxRange.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxRange_KeyUp);
            this.comboBoxRange.Validating += new System.ComponentModel.CancelEventHandler(this.comboBoxRange_Validating);
            // 
            // ExcelConnectorConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.comboBoxRange);
            this.Controls.Add(this.labelRange);
            this.Controls.Add(this.comboBoxWorksheets);
            this.Controls.Add(this.labelWorksheet);
            this.Name = "ExcelConnectorConfig";
            this.FileFilterRequest += ExcelConnectorConfig_FileFilterRequest;
            this.Controls.SetChildIndex(this.maskContainer, 0);
            this.Controls.SetChildIndex(this.checkBoxAutoLoad, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.labelWorksheet, 0);
            this.Controls.SetChildIndex(this.comboBoxWorksheets, 0);
            this.Controls.SetChildIndex(this.labelRange, 0);
            this.Controls.SetChildIndex(this.comboBoxRange, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Label labelWorksheet;
        private System.Windows.Forms.ComboBox comboBoxWorksheets;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.ComboBox comboBoxRange;
    }
}
