/*
 * Lets the user edit a module group's variable bindings and constant values on a detached copy of
 * the node, and writes that copy back into the original only on OK or Apply, and only if it
 * differs. The constructor makes the copy and reads the read-only flag. Load builds the two
 * presenters over the copy and routes their dirty events to the Apply button. SaveData compares
 * change-state hashes before overriding the original. Window size and state are read from the
 * current configuration and stored back on closing.
 */
using Ranorex.Common;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils.Help;
using System;
using System.Drawing;
using Font = System.Drawing.Font;
using FormWindowState = System.Windows.Forms.FormWindowState;

namespace Ranorex.Controls
{
    /// <summary>
    /// Module Group Binding Dialog
    /// </summary>
    public sealed partial class ModuleGroupBindingDialog : System.Windows.Forms.Form
    {
	/// <summary>
	/// The presenters edit this copy, so the original node stays unchanged until SaveData overrides
	/// it.
	/// </summary>
	private readonly ModuleGroupNode moduleGroupNodeCopy;
	private readonly ModuleGroupNode moduleGroupNode;
        private IDataBindingPresenter constantsPresenter;
        private IDataBindingPresenter variablePresenter;

        private readonly CaseInsensitiveString initialSelectedVarId;
        private readonly bool isReadOnly;

        public ModuleGroupBindingDialog(ModuleGroupNode moduleGroupNode, CaseInsensitiveString initialSelectedVarId)
        {
            InitializeComponent();

            this.moduleGroupNode = moduleGroupNode;
            this.moduleGroupNodeCopy = moduleGroupNode.CreateCopyWithoutOwner();
            // The flag is negated and passed to the controls factory in Load.
            this.isReadOnly = moduleGroupNode.Root.IsReadOnly;

            Text = moduleGroupNode.Name + " Properties";
            topLabel.Text = "    " + moduleGroupNode.Name;
            this.initialSelectedVarId = initialSelectedVarId;

            this.HasModifiedData = false;

            // With no configuration the size falls back to Size.Empty, so the designer size is
            // kept. The size is also left alone when the stored value already matches.
            var dialogSize = Core.Configuration.Current?.ModuleGroupBindingDialog.DialogSize ?? Size.Empty;
            if (dialogSize != Size.Empty && dialogSize != this.Size)
                this.Size = dialogSize;

            WinFormsThemeManager.Apply(this);
            labelConstantValuesNote.ForeColor = WinFormsThemeManager.Get(Libs.FormsTheme.ThemeColors.ControlForegroundDisabled).Color;
        }

        public bool HasModifiedData { get; private set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Handlers are detached before disposing so no dirty event reaches a disposed
                // form. Presenters stay null if Load never ran, which is why each one is checked.
                if (variablePresenter != null)
                {
                    variablePresenter.EventDirtyChanged -= Presenter_EventDirtyChanged;
                    variablePresenter.Dispose();
                    variablePresenter = null;
                }

                if (constantsPresenter != null)
                {
                    constantsPresenter.EventDirtyChanged -= Presenter_EventDirtyChanged;
                    constantsPresenter.Dispose();
                    constantsPresenter = null;
                }

                if (groupVariablesView != null)
                {
                    groupVariablesView.Dispose();
                    groupVariablesView = null;
                }

                if (constantValuesView != null)
                {
                    constantValuesView.Dispose();
                    constantValuesView = null;
                }
            }

            base.Dispose(disposing);
        }

        private void ModuleGroupBindingDialog_Load(object sender, EventArgs e)
        {
            ControlsFactory.CreateModuleGroupBindingControls(
                this.groupVariablesView,
                this.constantValuesView,
                this.moduleGroupNodeCopy,
                false,
                !this.isReadOnly,
                out this.variablePresenter,
                out this.constantsPresenter);

            // Presenters exist only after the factory call, so they can be subscribed no earlier
            // than Load.
            variablePresenter.EventDirtyChanged += Presenter_EventDirtyChanged;
            constantsPresenter.EventDirtyChanged += Presenter_EventDirtyChanged;

            // restore the previous state
            if (Core.Configuration.Current != null)
                this.WindowState = Core.Configuration.Current.ModuleGroupBindingDialog.DialogState;
        }

        private void Presenter_EventDirtyChanged() => SetDirty(true);

        private void SetDirty(bool dirty) => buttonApply.Enabled = dirty;

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so the caller sees OK. HasModifiedData can still be
            // false if nothing actually changed.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            SaveData();
            this.Close();
        }

        private void buttonApply_Click(object sender, EventArgs e) => SaveData();

        private void SaveData()
        {
            // Apply is disabled even when the hashes match, so Apply with no real change only
            // greys the button.
            SetDirty(false);

            // Equal hashes mean the copy holds no edits, so the original is not rewritten and
            // HasModifiedData keeps its value.
            if (moduleGroupNode.ComputeChangeStateHash() != moduleGroupNodeCopy.ComputeChangeStateHash())
            {
                moduleGroupNode.OverrideInstanceContent(moduleGroupNodeCopy);
                this.HasModifiedData = true;
            }
        }

        private void LinkLabelModuleGroupVariableNote_Click(object sender, EventArgs e) => HelpService.ShowOnlineHelp(HelpKeywords.DataBinding);

        /// <summary>
        /// Persist settings (last size and last state).
        /// </summary>
        private void ModuleGroupBindingDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (Core.Configuration.Current == null)
                return;

            // When the window is maximized or minimized, RestoreBounds gives its normal size, so
            // the stored size is never the maximized one.
            var lastSize = this.WindowState == FormWindowState.Normal ? this.Size : this.RestoreBounds.Size;
            if (Core.Configuration.Current.ModuleGroupBindingDialog.DialogSize != lastSize)
            {
                Core.Configuration.Current.ModuleGroupBindingDialog.DialogSize = lastSize;
                // User settings are written only when the size changed.
                Core.Configuration.Current.TrySaveToUserSettings();
            }

            var state = this.WindowState;
            // A minimized state is stored as Normal so the dialog never reopens minimized.
            if (state == FormWindowState.Minimized)
                state = FormWindowState.Normal;

            Core.Configuration.Current.ModuleGroupBindingDialog.DialogState = state;
        }
    }
}
