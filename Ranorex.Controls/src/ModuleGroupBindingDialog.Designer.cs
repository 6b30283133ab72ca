using System.ComponentModel;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    partial class ModuleGroupBindingDialog
    {

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.GroupBox groupBoxGroupVariables;
        private System.Windows.Forms.GroupBox groupBoxConstantValues;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Label topLabel;
        private System.Windows.Forms.Panel panelBinding;
        private DataBindingView groupVariablesView;
        private DataBindingView constantValuesView;
        private LinkLabel linkLabelModuleGroupVariableNote;
        private Label labelConstantValuesNote;

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ModuleGroupBindingDialog));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.groupBoxGroupVariables = new System.Windows.Forms.GroupBox();
            this.linkLabelModuleGroupVariableNote = new System.Windows.Forms.LinkLabel();
            this.groupVariablesView = new DataBindingView();
            this.groupBoxConstantValues = new System.Windows.Forms.GroupBox();
            this.labelConstantValuesNote = new System.Windows.Forms.Label();
            this.constantValuesView = new DataBindingView();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.topLabel = new System.Windows.Forms.Label();
            this.panelBinding = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.groupBoxGroupVariables.SuspendLayout();
            this.groupBoxConstantValues.SuspendLayout();
            this.panelBinding.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.groupBoxGroupVariables);
            this.splitContainer.Panel1.Cursor = System.Windows.Forms.Cursors.Default;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.groupBoxConstantValues);
            // 
            // groupBoxGroupVariables
            // 
            this.groupBoxGroupVariables.Controls.Add(this.linkLabelModuleGroupVariableNote);
            this.groupBoxGroupVariables.Controls.Add(this.groupVariablesView);
            this.groupBoxGroupVariables.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.groupBoxGroupVariables, "groupBoxGroupVariables");
            this.groupBoxGroupVariables.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxGroupVariables.Name = "groupBoxGroupVariables";
            this.groupBoxGroupVariables.TabStop = false;
            // 
            // linkLabelModuleGroupVariableNote
            // 
            this.linkLabelModuleGroupVariableNote.ActiveLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.linkLabelModuleGroupVariableNote, "linkLabelModuleGroupVariableNote");
            this.linkLabelModuleGroupVariableNote.ForeColor = System.Drawing.Color.FromArgb(63, 169, 245);
            this.linkLabelModuleGroupVariableNote.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabelModuleGroupVariableNote.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
            this.linkLabelModuleGroupVariableNote.Name = "linkLabelModuleGroupVariableNote";
            this.linkLabelModuleGroupVariableNote.TabStop = true;
            this.linkLabelModuleGroupVariableNote.VisitedLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
            this.linkLabelModuleGroupVariableNote.Click += new System.EventHandler(this.LinkLabelModuleGroupVariableNote_Click);
            // 
            // groupVariablesView
            // 
            this.groupVariablesView.AllowAddColumn = false;
            this.groupVariablesView.AllowAddRow = false;
            resources.ApplyResources(this.groupVariablesView, "groupVariablesView");
            this.groupVariablesView.Name = "groupVariablesView";
            this.groupVariablesView.ReadonlyRowFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
            this.groupVariablesView.ReadOnlyRowForeColor = System.Drawing.Color.Gray;
            this.groupVariablesView.RowHeadersVisible = false;
            // 
            // groupBoxConstantValues
            // 
            this.groupBoxConstantValues.Controls.Add(this.labelConstantValuesNote);
            this.groupBoxConstantValues.Controls.Add(this.constantValuesView);
            resources.ApplyResources(this.groupBoxConstantValues, "groupBoxConstantValues");
            this.groupBoxConstantValues.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBoxConstantValues.Name = "groupBoxConstantValues";
            this.groupBoxConstantValues.TabStop = false;
            // 
            // labelConstantValuesNote
            // 
            resources.ApplyResources(this.labelConstantValuesNote, "labelConstantValuesNote");
            this.labelConstantValuesNote.Name = "labelConstantValuesNote";
            // 
            // constantValuesView
            // 
            this.constantValuesView.AllowAddColumn = false;
            this.constantValuesView.AllowAddRow = false;
            resources.ApplyResources(this.constantValuesView, "constantValuesView");
            this.constantValuesView.Name = "constantValuesView";
            this.constantValuesView.ReadonlyRowFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic);
            this.constantValuesView.ReadOnlyRowForeColor = System.Drawing.Color.Gray;
            this.constantValuesView.RowHeadersVisible = false;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // topLabel
            // 
            this.topLabel.AutoEllipsis = true;
            resources.ApplyResources(this.topLabel, "topLabel");
            this.topLabel.BackColor = System.Drawing.Color.Transparent;
            this.topLabel.ForeColor = System.Drawing.Color.White;
            this.topLabel.Image = global::Ranorex.Controls.Images.ModuleGroup16;
            this.topLabel.Name = "topLabel";
            // 
            // panelBinding
            // 
            resources.ApplyResources(this.panelBinding, "panelBinding");
            this.panelBinding.Controls.Add(this.splitContainer);
            this.panelBinding.Name = "panelBinding";
            // 
            // ModuleGroupBindingDialog
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BackgroundImage = global::Ranorex.Controls.Images.TopBarBackground4000x40;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.topLabel);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.panelBinding);
            this.MinimizeBox = false;
            this.Name = "ModuleGroupBindingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModuleGroupBindingDialog_FormClosing);
            this.Load += new System.EventHandler(this.ModuleGroupBindingDialog_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.groupBoxGroupVariables.ResumeLayout(false);
            this.groupBoxConstantValues.ResumeLayout(false);
            this.panelBinding.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
