/*
 * Lets the user pick how a recording's repository reference is resolved: link, copy, embed, or
 * merge into one of the supplied project items. The public constructor fills placeholders in the
 * designer texts with file and project names. It then tags each radio button with its
 * ResolveSelectionType, applies the default choice and loads the merge targets into a combo box.
 * One CheckedChanged handler turns the checked button's tag into ResolveSelection and enables the
 * combo box only while merge is checked. ResolveSelection and MergeRepoTarget expose the outcome,
 * and OnLoad and OnFormClosing report the dialog's showing state to MessageService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Project;

using System.IO;

namespace Ranorex.Sharpdevelop
{
    public class ResolveRepositoryReferenceDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelConflictMsg;
        private System.Windows.Forms.GroupBox groupBoxSelection;
        private System.Windows.Forms.RadioButton radioButtonCopyRepository;
        private System.Windows.Forms.RadioButton radioButtonLinkRepository;
        private System.Windows.Forms.RadioButton radioButtonEmbedRepository;
        private System.Windows.Forms.TextBox textBoxLabel;
        private System.Windows.Forms.Label labelEmbedRepositoryInfo;
        private System.Windows.Forms.Label labelCopyRepositoryInfo;
        private System.Windows.Forms.Label labelLinkRepositoryInfo;
        private System.Windows.Forms.ComboBox comboBoxMergeTargets;
        private System.Windows.Forms.RadioButton radioButtonMergeRepository;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Wraps a project item so the combo box shows only its file name through DisplayMember
        /// "DisplayName" while Value keeps the whole item.
        /// </summary>
        private sealed class MergeTargetEntry
        {
            private readonly FileProjectItem fpi;

            public string DisplayName
            {
                get
                {
                    // Only the file name is shown, so targets in different folders with the same
                    // file name appear as identical entries.
                    return Path.GetFileName(fpi.FileName);
                }
            }

            public FileProjectItem Value
            {
                get { return fpi; }
            }

            public MergeTargetEntry(FileProjectItem fpi)
            {
                this.fpi = fpi;
            }
        }

        /// <summary>
        /// Null while the combo box has no selection, which is the case whenever no merge targets
        /// were passed in.
        /// </summary>
        public FileProjectItem MergeRepoTarget
        {
            get
            {
                // The as-cast yields null when nothing is selected, and the property then returns
                // null instead of throwing.
                var entry = comboBoxMergeTargets.SelectedItem as MergeTargetEntry;
                return entry == null ? null : entry.Value;
            }
        }

        public ResolveRepositoryReferenceDialog(FileProjectItem recFpi, string repoFileName, string repoProjectName,
                                                ResolveSelectionType defaultSelection, bool moveRecAvailable, IEnumerable<FileProjectItem> mergeTargets)
            : this()
        {
            // For a recording at "Tests/Recording1.cs" this gives "Recording1.cs", which fills the
            // {0} placeholders below.
            string testCaseClassName = Path.GetFileName(recFpi.FileName);
            string projectName = recFpi.Project.Name;

            // The designer texts are format strings: {0} takes the recording's file name and {1}
            // the project name.
            textBoxLabel.Text = String.Format(textBoxLabel.Text, testCaseClassName, projectName);
            // The sentence naming the existing repository's project is appended only when a
            // project name is given; a null or empty name leaves the label as formatted.
            if (!String.IsNullOrEmpty(repoProjectName)) {
                textBoxLabel.Text += String.Format(" The existing repository '{0}' is in project: [{1}]", Path.GetFileName(repoFileName), repoProjectName);
            }

            // Link and copy show the recording's project name and embed shows the recording's file
            // name. Merge shows the existing repository's file name.
            radioButtonLinkRepository.Text = String.Format(radioButtonLinkRepository.Text, projectName);
            radioButtonCopyRepository.Text = String.Format(radioButtonCopyRepository.Text, projectName);
            radioButtonEmbedRepository.Text = String.Format(radioButtonEmbedRepository.Text, testCaseClassName);
            radioButtonMergeRepository.Text = String.Format(radioButtonMergeRepository.Text, Path.GetFileName(repoFileName));

            // The tags are unboxed in radioButtonResolve_CheckedChanged, so any radio button wired
            // to that handler needs a ResolveSelectionType tag.
            radioButtonLinkRepository.Tag = ResolveSelectionType.LinkRepository;
            radioButtonEmbedRepository.Tag = ResolveSelectionType.EmbedRepository;
            radioButtonCopyRepository.Tag = ResolveSelectionType.CopyRepository;
            radioButtonMergeRepository.Tag = ResolveSelectionType.MergeRepository;

            // Runs before the merge targets are added, so the combo box is still empty when a
            // default selection enables or disables it.
            InitializeResolveSelection(defaultSelection);

            // A merge target list with no items disables the merge option; the list must not be
            // null, since Any is called on it directly.
            bool hasTargets = mergeTargets.Any();
            foreach (FileProjectItem fpi in mergeTargets) {
                comboBoxMergeTargets.Items.Add(new MergeTargetEntry(fpi));
            }
            // With no targets, merge cannot be chosen; otherwise the first target is preselected
            // so MergeRepoTarget is not null once merge is picked.
            radioButtonMergeRepository.Enabled = hasTargets;
            if (hasTargets) {
                comboBoxMergeTargets.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reached only through the constructor chain, so every dialog gets its controls built
        /// before the public constructor sets texts and tags.
        /// </summary>
        private ResolveRepositoryReferenceDialog()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Written only through the ResolveSelection setter, which keeps the OK button's enabled
        /// state in step with this value.
        /// </summary>
        private ResolveSelectionType resolveSelection;
        /// <summary>
        /// OK stays disabled while the selection is None, so the dialog cannot be accepted before a
        /// choice is made.
        /// </summary>
        public ResolveSelectionType ResolveSelection
        {
            get
            {
                return resolveSelection;
            }
            private set
            {
                resolveSelection = value;
                buttonOK.Enabled = resolveSelection != ResolveSelectionType.None;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Paired with the call in OnLoad, so each shown dialog reports both its opening and
            // its closing.
            ICSharpCode.Core.MessageService.OnShowingDialog(false);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// base.OnLoad runs first, so Load event handlers have already run when the dialog reports
        /// itself as shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ICSharpCode.Core.MessageService.OnShowingDialog(true);
        }

        void radioButtonResolve_CheckedChanged (object sender, EventArgs e)
        {
            // Only radio buttons are wired to this handler, so the cast holds; a tag that is not a
            // ResolveSelectionType would make the unboxing below throw.
            var rb = (System.Windows.Forms.RadioButton) sender;
            // CheckedChanged fires for the button losing the check as well, so only the checked
            // one sets the selection; the combo box state is recomputed on every event.
            if(rb.Checked) {
                // Because all the radio buttons sit in the same group box, checking one unchecks
                // the others. The event for the unchecked one skips this line, so the last checked
                // button's tag wins.
                this.ResolveSelection = (ResolveSelectionType) rb.Tag;
            }
            // Example: switching from merge to copy raises the event for both buttons, and each
            // time this evaluates to false, so the combo box ends up disabled.
            comboBoxMergeTargets.Enabled = radioButtonMergeRepository.Checked;
        }

        void InitializeResolveSelection(ResolveSelectionType defaultSelection)
        {
            // Reset before the handlers are attached so the reset raises no selection change; the
            // merge button's handler comes from InitializeComponent.
            radioButtonLinkRepository.Checked = false;
            radioButtonCopyRepository.Checked = false;
            radioButtonEmbedRepository.Checked = false;
            ResolveSelection = ResolveSelectionType.None;

            // Attached only after the reset, so checking the default button below is the first
            // change these three handlers see.
            radioButtonLinkRepository.CheckedChanged += radioButtonResolve_CheckedChanged;
            radioButtonCopyRepository.CheckedChanged += radioButtonResolve_CheckedChanged;
            radioButtonEmbedRepository.CheckedChanged += radioButtonResolve_CheckedChanged;

            // Example: a default of CopyRepository checks the copy button. The handler then sets
            // ResolveSelection to CopyRepository, which enables OK, and disables the combo box
            // because merge is not checked.
            var radio = SelectionToRadioButton (defaultSelection);
            if (radio != null) {
                radio.Checked = true;
            }
        }

        /// <summary>Transforms the selection into a corresponding radio button. Does not reset the checked state.</summary>
        System.Windows.Forms.RadioButton SelectionToRadioButton (ResolveSelectionType selection)
        {
            // MergeRepository and None map to null, so such a default leaves every button
            // unchecked and OK disabled.
            switch (selection) {
                case ResolveSelectionType.LinkRepository: return radioButtonLinkRepository;
                case ResolveSelectionType.CopyRepository: return radioButtonCopyRepository;
                case ResolveSelectionType.EmbedRepository: return radioButtonEmbedRepository;
                default: return null;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only on an explicit Dispose; on the finalizer path
            // they are left alone.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResolveRepositoryReferenceDialog));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.textBoxLabel = new System.Windows.Forms.TextBox();
            this.labelConflictMsg = new System.Windows.Forms.Label();
            this.groupBoxSelection = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxMergeTargets = new System.Windows.Forms.ComboBox();
            this.radioButtonMergeRepository = new System.Windows.Forms.RadioButton();
            this.labelEmbedRepositoryInfo = new System.Windows.Forms.Label();
            this.labelCopyRepositoryInfo = new System.Windows.Forms.Label();
            this.labelLinkRepositoryInfo = new System.Windows.Forms.Label();
            this.radioButtonEmbedRepository = new System.Windows.Forms.RadioButton();
            this.radioButtonCopyRepository = new System.Windows.Forms.RadioButton();
            this.radioButtonLinkRepository = new System.Windows.Forms.RadioButton();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.tableLayoutPanelMain.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.groupBoxSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.panelBottom, 0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.textBoxLabel);
            this.panelBottom.Controls.Add(this.labelConflictMsg);
            this.panelBottom.Controls.Add(this.groupBoxSelection);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // textBoxLabel
            // 
            this.textBoxLabel.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxLabel.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.textBoxLabel, "textBoxLabel");
            this.textBoxLabel.Name = "textBoxLabel";
            this.textBoxLabel.ReadOnly = true;
            // 
            // labelConflictMsg
            // 
            resources.ApplyResources(this.labelConflictMsg, "labelConflictMsg");
            this.labelConflictMsg.Name = "labelConflictMsg";
            // 
            // groupBoxSelection
            // 
            resources.ApplyResources(this.groupBoxSelection, "groupBoxSelection");
            this.groupBoxSelection.Controls.Add(this.label1);
            this.groupBoxSelection.Controls.Add(this.comboBoxMergeTargets);
            this.groupBoxSelection.Controls.Add(this.radioButtonMergeRepository);
            this.groupBoxSelection.Controls.Add(this.labelEmbedRepositoryInfo);
            this.groupBoxSelection.Controls.Add(this.labelCopyRepositoryInfo);
            this.groupBoxSelection.Controls.Add(this.labelLinkRepositoryInfo);
            this.groupBoxSelection.Controls.Add(this.radioButtonEmbedRepository);
            this.groupBoxSelection.Controls.Add(this.radioButtonCopyRepository);
            this.groupBoxSelection.Controls.Add(this.radioButtonLinkRepository);
            this.groupBoxSelection.Name = "groupBoxSelection";
            this.groupBoxSelection.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxMergeTargets
            // 
            this.comboBoxMergeTargets.DisplayMember = "DisplayName";
            this.comboBoxMergeTargets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMergeTargets.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxMergeTargets, "comboBoxMergeTargets");
            this.comboBoxMergeTargets.Name = "comboBoxMergeTargets";
            this.comboBoxMergeTargets.ValueMember = "Value";
            // 
            // radioButtonMergeRepository
            // 
            resources.ApplyResources(this.radioButtonMergeRepository, "radioButtonMergeRepository");
            this.radioButtonMergeRepository.Name = "radioButtonMergeRepository";
            this.radioButtonMergeRepository.TabStop = true;
            this.radioButtonMergeRepository.UseVisualStyleBackColor = true;
            this.radioButtonMergeRepository.CheckedChanged += new System.EventHandler(this.radioButtonResolve_CheckedChanged);
            // 
            // labelEmbedRepositoryInfo
            // 
            resources.ApplyResources(this.labelEmbedRepositoryInfo, "labelEmbedRepositoryInfo");
            this.labelEmbedRepositoryInfo.Name = "labelEmbedRepositoryInfo";
            // 
            // labelCopyRepositoryInfo
            // 
            resources.ApplyResources(this.labelCopyRepositoryInfo, "labelCopyRepositoryInfo");
            this.labelCopyRepositoryInfo.Name = "labelCopyRepositoryInfo";
            // 
            // labelLinkRepositoryInfo
            // 
            resources.ApplyResources(this.labelLinkRepositoryInfo, "labelLinkRepositoryInfo");
            this.labelLinkRepositoryInfo.Name = "labelLinkRepositoryInfo";
            // 
            // radioButtonEmbedRepository
            // 
            resources.ApplyResources(this.radioButtonEmbedRepository, "radioButtonEmbedRepository");
            this.radioButtonEmbedRepository.Name = "radioButtonEmbedRepository";
            this.radioButtonEmbedRepository.TabStop = true;
            this.radioButtonEmbedRepository.UseVisualStyleBackColor = true;
            // 
            // radioButtonCopyRepository
            // 
            resources.ApplyResources(this.radioButtonCopyRepository, "radioButtonCopyRepository");
            this.radioButtonCopyRepository.Name = "radioButtonCopyRepository";
            this.radioButtonCopyRepository.TabStop = true;
            this.radioButtonCopyRepository.UseVisualStyleBackColor = true;
            // 
            // radioButtonLinkRepository
            // 
            resources.ApplyResources(this.radioButtonLinkRepository, "radioButtonLinkRepository");
            this.radioButtonLinkRepository.Name = "radioButtonLinkRepository";
            this.radioButtonLinkRepository.TabStop = true;
            this.radioButtonLinkRepository.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // ResolveRepositoryReferenceDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResolveRepositoryReferenceDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.groupBoxSelection.ResumeLayout(false);
            this.groupBoxSelection.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
