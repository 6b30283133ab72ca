/*
 * Lets the user edit the weight rules kept by AttributeWeightConfig.Instance. UpdateGui reloads
 * that config from Configuration.Current and fills the owner-drawn list with name-sorted clones
 * wrapped in RuleItem. Add, delete, toggle and paste work on those clones and set listDirty, while
 * the embedded ruleEditor edits the one selected clone. CommitChanges writes the list back to the
 * shared config; OK commits and closes, Apply commits and reloads, and Cancel closes without
 * committing. UpdateSelection is called after every change to keep the toggle button, ruleEditor
 * and hint label in step with the selection. WrapItem pairs a display text with a value that alone
 * decides equality.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.IO;
using Ranorex.Libs.Xml;
using static Ranorex.Core.AttributeWeightConfig;
using Ranorex.Controls;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    using Form = System.Windows.Forms.Form;
    public class WeightRuleEditorForm : Form
    {
        /// <summary>
        /// True after list-level edits (add, delete, paste, enable/disable) that are not yet
        /// committed. CommitChanges and restore-defaults reset it, and UpdateApplyButton reads it.
        /// </summary>
        bool listDirty = false;
        /// <summary>
        /// Read by CommitChanges to decide whether to also call TrySaveToUserSettings. It defaults
        /// to true.
        /// </summary>
        bool writeToUserSettings = true;
        System.ComponentModel.IContainer components;
        /// <summary>
        /// Shows the single selected rule and is given null whenever zero or several rules are
        /// selected.
        /// </summary>
        WeightRuleEditor ruleEditor;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.ListBox listBoxRules;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tsAdd;
        private System.Windows.Forms.ToolStripButton tsDelete;
        private System.Windows.Forms.ToolStripButton tsEnableDisable;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuCopy;
        private System.Windows.Forms.ToolStripMenuItem menuPaste;
        private System.Windows.Forms.Label labelSelMsg;
        private System.Windows.Forms.Button buttonRestoreDef;

        /// <summary>
        /// Initializes a new instance of the WeightRuleEditorForm class.
        /// </summary>
        public WeightRuleEditorForm(Capability dynamicCapability)
        {
            InitializeComponent();
            // Set only after InitializeComponent, because ruleEditor is created there.
            ruleEditor.DynamicCapability = dynamicCapability;
            // The context menu strip is themed in a separate call because it is attached to the
            // list box and not added to the form's Controls.
            WinFormsThemeManager.Apply(this, true, Array.Empty<Control>());
            WinFormsThemeManager.Apply(this.contextMenuStrip, true, Array.Empty<Control>());
        }

		/// <summary>
		/// Hidden from the designer. Set it before OK or Apply is used to control whether commits
		/// are persisted to user settings.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WriteToUserSettings
		{
			get
			{
				return writeToUserSettings;
			}
			set
			{
				writeToUserSettings = value;
			}
		}

        private void UpdateGui()
        {
            try
            {
                // Reloading from the current configuration first discards any uncommitted list
                // edits, so the list shows what is actually configured.
                AttributeWeightConfig.Instance.UpdateFromXmlConfig(Configuration.Current);

                this.listBoxRules.SuspendLayout();
                this.listBoxRules.Items.Clear();

                var rules = new List<WeightRule>(AttributeWeightConfig.Instance.Rules);
                // The sort is ordinal, so case matters: "Zeta" sorts before "alpha" because 'Z'
                // has a lower code point than 'a'.
                rules.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));

                foreach (var rule in rules)
                {
                    // Items hold clones, so edits do not touch the config's rule objects until
                    // CommitChanges assigns the list.
                    listBoxRules.Items.Add(new RuleItem(rule.Clone()));
                }

                // Items.Clear left nothing selected, so this hides ruleEditor and shows the
                // no-selection hint.
                UpdateSelection();
            }
            finally
            {
                this.listBoxRules.ResumeLayout();
            }
        }

        /// <summary>
        /// The selection seen at the last real change. SelectedValueChanged can fire without the
        /// set changing, so the handler compares against this first.
        /// </summary>
        List<RuleItem> prevSelectedItems = new List<RuleItem>();
        private void listBoxRules_SelectedValueChanged(object sender, EventArgs e)
        {
            var curSelectedItems = new List<RuleItem>();
            foreach (var item in listBoxRules.SelectedItems)
            {
                curSelectedItems.Add((RuleItem)item);
            }

            // A change is detected when the count differs or a current item is missing from the
            // previous set. For example, prev {A,B} and cur {A,C} have equal counts, but C is new,
            // so the handler updates. Contains goes through RuleItem.Equals.
            if (curSelectedItems.Count != prevSelectedItems.Count || curSelectedItems.Any(i => !prevSelectedItems.Contains(i)))
            {
                UpdateSelection();
                prevSelectedItems = curSelectedItems;
            }
        }

        private void UpdateSelection()
        {
            bool allEnabled = true;
            bool allDisabled = true;
            var items = listBoxRules.SelectedItems;
            // With nothing selected, both flags are forced false so the toggle button is hidden.
            if (items.Count == 0)
            {
                allEnabled = false;
                allDisabled = false;
            }
            // Folds each selected rule into the flags. One enabled and one disabled rule leave
            // both false, which hides the toggle button because no single action applies.
            foreach (RuleItem item in items)
            {
                allEnabled &= item.Rule.Enabled;
                allDisabled &= !item.Rule.Enabled;
            }
            if (allDisabled)
            {
                tsEnableDisable.Image = Ranorex.Controls.Images.MobileEnable16;
                tsEnableDisable.Text = Ranorex.Controls.Properties.Resources.EnableText;
                tsEnableDisable.Visible = true;
            }
            else if (allEnabled)
            {
                tsEnableDisable.Image = Ranorex.Controls.Images.MobileDisable16;
                tsEnableDisable.Text = Ranorex.Controls.Properties.Resources.WeightRuleEditorFormDisableText;
                tsEnableDisable.Visible = true;
            }
            else
            {
                tsEnableDisable.Visible = false;
            }

            // Delete is available for any non-empty selection, even when the toggle button is
            // hidden.
            tsDelete.Enabled = listBoxRules.SelectedItems.Count > 0;

            // The list is owner-drawn, so a repaint is needed for changed Enabled icons to show.
            listBoxRules.Refresh();

            // The editor is only shown for exactly one selected rule. Zero or several selected
            // rules switch to the hint label, whose text depends on which case it is.
            if (items.Count == 1)
            {
                ruleEditor.Visible = true;
                labelSelMsg.Visible = false;
                ruleEditor.Rule = ((RuleItem)listBoxRules.SelectedItems[0]).Rule;
            }
            else
            {
                ruleEditor.Visible = false;
                labelSelMsg.Visible = true;
                ruleEditor.Rule = null;
                labelSelMsg.Text = items.Count == 0 ?
                    Ranorex.Controls.Properties.Resources.WeightRuleEditorFormNoRuleSelected :
                    Ranorex.Controls.Properties.Resources.WeightRuleEditorFormMultipleRulesSelected;
            }
        }

        /// <summary>
        /// Collects rules in the list's display order, which is name order after UpdateGui but may
        /// have appended or inserted items after add and paste.
        /// </summary>
        private void CommitChanges()
        {
            var rules = new List<WeightRule>();

            int index = 0;
            foreach (RuleItem item in listBoxRules.Items)
            {
                rules.Add(item.Rule);
                index++;
            }

            AttributeWeightConfig.Instance.Rules = rules;
            // Persisting is only attempted when WriteToUserSettings is true. The shared config is
            // updated either way.
            if (writeToUserSettings) { Configuration.Current.TrySaveToUserSettings(); }
            listDirty = false;
        }

        private void ruleEditor_ValueChanged(object sender, EventArgs e)
        {
            UpdateApplyButton();
        }

        private void UpdateApplyButton()
        {
            // Uses a non-short-circuit OR, so both flags are evaluated. Apply is enabled when
            // either the list or the rule being edited has pending changes.
            this.buttonApply.Enabled = listDirty | ruleEditor.IsDirty();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Commits unconditionally, even when nothing is dirty.
            CommitChanges();
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            CommitChanges();
            // SelectedIndex is the first selected index, or -1 if none. UpdateGui re-sorts by
            // name, so the same index can land on a different rule. For example, a rule added as
            // "Unnamed Rule" at the end moves to its sorted place. An index of -1 passes the check
            // and clears the selection.
            int selIndex = this.listBoxRules.SelectedIndex;
            UpdateGui();
            if (selIndex < listBoxRules.Items.Count)
            {
                this.listBoxRules.SelectedItems.Clear();
                this.listBoxRules.SelectedIndex = selIndex;
            }
            // Set directly rather than through UpdateApplyButton, so ruleEditor's dirty state is
            // not consulted here.
            this.buttonApply.Enabled = false;
        }

        /// <summary>
        /// List box entry whose ToString supplies the displayed rule name.
        /// </summary>
        private class RuleItem
        {
            public readonly WeightRule Rule;
            public RuleItem(WeightRule rule)
            {
                Rule = rule;
            }
            public override string ToString()
            {
                return Rule.Name;
            }

            public override bool Equals(object obj)
            {
                // A reference match returns true before the rule's own Equals is consulted.
                if (obj == this) return true;
                return Rule.Equals(obj);
            }

            public override int GetHashCode() { return Rule.GetHashCode(); }
        }

        private void tsAdd_Click(object sender, EventArgs e)
        {
            var baseName = "Unnamed Rule";
            string name = baseName;
            int index = 2;
            // Picks the first free name. If "Unnamed Rule" and "Unnamed Rule 2" exist, the loop
            // tries "Unnamed Rule 2", then stops at "Unnamed Rule 3".
            while (IsRuleNameUsed(name))
            {
                name = baseName + " " + index++;
            }

            // The new rule is enabled and appended at the end, not at its sorted position.
            var item = new RuleItem(new WeightRule(name, "", "", 0, WeightRule.BooleanOperator.And) { Enabled = true });
            // The list allows multi-selection, so the old selection is cleared to leave only the
            // new item selected.
            listBoxRules.SelectedItems.Clear();
            var index2 = listBoxRules.Items.Add(item);
            listBoxRules.SelectedIndex = index2;

            listDirty = true;
            UpdateSelection();
            UpdateApplyButton();
        }

        private void tsDelete_Click(object sender, EventArgs e)
        {
            if (listBoxRules.SelectedItem == null)
            {
                return;
            }
            var msg = Ranorex.Controls.Properties.Resources.WeightRuleEditorDeleteSelectedRulesDialogText;
            var title = Ranorex.Controls.Properties.Resources.WeightRuleEditorDeleteRuleLabel;
            if (MessageBox.Show(this, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Selected items are copied out first because removing from Items changes
                // SelectedItems while it is being enumerated.
                var tmp = new List<RuleItem>();
                foreach (RuleItem item in listBoxRules.SelectedItems)
                {
                    tmp.Add(item);
                }
                foreach (var item in tmp)
                {
                    listBoxRules.Items.Remove(item);
                }
                // After deletion the first remaining rule is selected. An empty list leaves
                // nothing selected.
                if (listBoxRules.Items.Count > 0)
                {
                    listBoxRules.SelectedIndex = 0;
                }
                listDirty = true;
                UpdateApplyButton();
                UpdateSelection();
            }
        }

        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            if (listBoxRules.SelectedItem == null)
            {
                return;
            }

            var sb = new StringBuilder();
            foreach (RuleItem item in listBoxRules.SelectedItems)
            {
                sb.AppendLine(item.Rule.ToXmlNode().ToXmlString(XmlFormattingMode.Multiline));
            }

            // Every rule goes under a single rules root, so paste can read one or many rules from
            // one clipboard text.
            var text = "<rules>\r\n" + sb + "</rules>";
            ClipboardUtil.TryClipboardSetText(text);
        }

        private void toolStripButtonPaste_Click(object sender, EventArgs e)
        {
            var text = ClipboardUtil.TryClipboardGetText();
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    XmlDoc xml = XmlDoc.CreateFromString(text, false);
                    List<XmlNode> nodeList;
                    // A rules root contributes its children. Any other root node is itself treated
                    // as a single rule.
                    if (xml.Name == "rules")
                    {
                        nodeList = xml.Children;
                    }
                    else
                    {
                        nodeList = new List<XmlNode>();
                        nodeList.Add(xml);
                    }

                    // Cleared so that only the pasted rules end up selected.
                    listBoxRules.SelectedItems.Clear();
                    foreach (XmlNode node in nodeList)
                    {
                        int insertIndex = -1;
                        WeightRule rule = new WeightRule(node);
                        bool replace = false;
                        // On a name clash the user chooses. Yes removes the existing rule and
                        // inserts the new one at its old index. No skips that node. A new name is
                        // appended at the end.
                        if (IsRuleNameUsed(rule.Name))
                        {
                            var msg = String.Format(Ranorex.Controls.Properties.Resources.WeightRuleEditorReplaceExistingRuleDialogText, rule.Name);
                            var title = Ranorex.Controls.Properties.Resources.WeightRuleEditorReplaceRuleLabel;
                            replace = MessageBox.Show(this, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                            if (replace)
                            {
                                insertIndex = this.RemoveRule(rule.Name);
                            }
                        }
                        else
                        {
                            replace = true;
                        }

                        if (replace)
                        {
                            var item = new RuleItem(rule);
                            if (insertIndex == -1)
                            {
                                listBoxRules.Items.Add(item);
                            }
                            else
                            {
                                listBoxRules.Items.Insert(insertIndex, item);

                            }
                            listBoxRules.SelectedItems.Add(item);
                        }


                    }
                    // Set once after the loop, even when every clash was declined.
                    listDirty = true;
                    UpdateApplyButton();
                }
                catch
                {
                    // do nothing
                }
            }
        }

        /// <summary>
        /// Removes the first rule with this exact name and returns its former index, or -1 if none
        /// matched. Returning right after Remove avoids continuing to enumerate the modified Items
        /// collection.
        /// </summary>
        private int RemoveRule(string ruleName)
        {
            foreach (RuleItem item in listBoxRules.Items)
            {
                if (item.Rule.Name == ruleName)
                {
                    var index = listBoxRules.Items.IndexOf(item);
                    listBoxRules.Items.Remove(item);
                    return index;
                }
            }
            return -1;
        }

        private void listBoxRules_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                tsDelete_Click(sender, e);
            }
            else if (ControlsUtil.IsCopyShortcut(e))
            {
                this.toolStripButtonCopy_Click(sender, EventArgs.Empty);
            }
            else if (ControlsUtil.IsPasteShortcut(e))
            {
                this.toolStripButtonPaste_Click(sender, EventArgs.Empty);
            }
            else if (e.KeyCode == Keys.A && e.Control)
            {
                // BeginUpdate and EndUpdate suppress a repaint per item, and UpdateSelection then
                // runs once for the whole list.
                listBoxRules.BeginUpdate();
                for (int i = 0; i < listBoxRules.Items.Count; i++)
                {
                    listBoxRules.SetSelected(i, true);
                }
                listBoxRules.EndUpdate();
                UpdateSelection();
            }
        }

        private void WeightRuleEditorForm_Load(object sender, EventArgs e)
        {
            this.UpdateGui();
            // When rules exist but none is selected, the first rule is selected so the editor has
            // something to show.
            if (listBoxRules.Items.Count > 0 && listBoxRules.SelectedItems.Count == 0)
            {
                listBoxRules.SelectedIndex = 0;
            }
            // important for controlling key event preprocessing!
            Application.DoEvents();
            // Gives the list keyboard focus so Delete and the shortcuts reach
            // listBoxRules_KeyDown.
            listBoxRules.Select();
        }

        /// <summary>
        /// The form has KeyPreview on, so it sees key presses before the list.
        /// </summary>
        private void WeightRuleEditorForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            int code = e.KeyChar;

            // readd copy & paste key handling
            if (listBoxRules.Focused)
            {
                // While the list has focus, characters 3 and 22 are marked handled and go no
                // further. The matching shortcuts are processed in listBoxRules_KeyDown.
                if (code == 3 || code == 22)
                {
                    e.Handled = true;
                }
            }
        }

        private void listBoxRules_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();
            // Background and focus are still drawn for a negative index, for which there is no
            // item to render.
            if (e.Index < 0) return;

            var r = e.Bounds;
            RuleItem item = this.listBoxRules.Items[e.Index] as RuleItem;
            if (item == null) return;

            var icon = item.Rule.Enabled ? Ranorex.Controls.Images.MobileEnable16 : Ranorex.Controls.Images.MobileDisable16;
            // Vertically centers the icon. A 20 px row with a 16 px icon puts it at Top + 2.
            e.Graphics.DrawImage(icon, r.Left, r.Top + (r.Height - icon.Height) / 2);

            var format = new StringFormat();
            format.FormatFlags = StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Center;

            // Text starts 4 px after the icon and is 8 px narrower than the row minus the icon. It
            // is trimmed with an ellipsis instead of wrapping.
            e.Graphics.DrawString(item.ToString(), e.Font, new SolidBrush(e.ForeColor),
                new RectangleF(r.Left + icon.Width + 4, r.Top, r.Width - icon.Width - 8, r.Height), format);
        }

        /// <summary>
        /// Linear scan using exact, case-sensitive string equality, so "Rule" and "rule" count as
        /// different names.
        /// </summary>
        private bool IsRuleNameUsed(string ruleName)
        {
            foreach (RuleItem item in listBoxRules.Items)
            {
                if (item.Rule.Name == ruleName) return true;
            }
            return false;
        }

        private void tsEnableDisable_Click(object sender, EventArgs e)
        {
            foreach (RuleItem item in listBoxRules.SelectedItems)
            {
                // Each rule is flipped on its own. The button is only visible when all selected
                // rules agree, so they all end up in the opposite state.
                item.Rule.Enabled = !item.Rule.Enabled;
            }
            listDirty = true;
            UpdateSelection();
            UpdateApplyButton();
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            this.menuCopy.Enabled = listBoxRules.SelectedItems.Count > 0;
            // Paste is enabled for any non-null clipboard text, even an empty one. The paste
            // handler then ignores empty text.
            this.menuPaste.Enabled = ClipboardUtil.TryClipboardGetText() != null;
        }

        private void buttonRestoreDef_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, Ranorex.Controls.Properties.Resources.WeightRuleEditorRestoreListOfRulesToDefaultDialogText,
                Ranorex.Controls.Properties.Resources.WeightRuleEditorRestoreDefaultsLabel, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                == DialogResult.Yes)
            {
                // Global defaults are loaded into the shared config and committed to the
                // configuration at once, bypassing Apply and the user-settings save. Uncommitted
                // list edits are then replaced by UpdateGui.
                AttributeWeightConfig.Instance.UpdateFromXmlConfig(Configuration.GlobalDefaults);
                AttributeWeightConfig.Instance.CommitToConfig();
                UpdateGui();
                this.listDirty = false;
                UpdateSelection();
                UpdateApplyButton();
            }
        }

        private void listBoxRules_MouseDown(object sender, MouseEventArgs e)
        {
            // With Ctrl or Shift held, the list box's own multi-select handling runs unchanged.
            if ((ModifierKeys & (Keys.Control | Keys.Shift)) > 0) return;

            int index = listBoxRules.IndexFromPoint(e.X, e.Y);
            // Pressing on an item while several are selected keeps the selection, so the context
            // menu can act on all of them.
            if (index >= 0 && listBoxRules.SelectedItems.Count > 1) return;

            // A right-click on an item selects only that item. Any press on empty space uses index
            // -1 and clears the selection.
            if (e.Button == System.Windows.Forms.MouseButtons.Right || index == -1)
            {
                listBoxRules.SelectedItems.Clear();
                listBoxRules.SelectedIndex = index;
            }
        }

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only components created into the container are disposed here. Controls are handled
            // by base.Dispose.
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeightRuleEditorForm));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.listBoxRules = new System.Windows.Forms.ListBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsAdd = new System.Windows.Forms.ToolStripButton();
            this.tsDelete = new System.Windows.Forms.ToolStripButton();
            this.tsEnableDisable = new System.Windows.Forms.ToolStripButton();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.labelSelMsg = new System.Windows.Forms.Label();
            this.buttonRestoreDef = new System.Windows.Forms.Button();
            this.ruleEditor = new Ranorex.Controls.WeightRuleEditor();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.listBoxRules);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip2);
            // 
            // listBoxRules
            // 
            this.listBoxRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listBoxRules.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.listBoxRules, "listBoxRules");
            this.listBoxRules.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxRules.FormattingEnabled = true;
            this.listBoxRules.Name = "listBoxRules";
            this.listBoxRules.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxRules.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxRules_DrawItem);
            this.listBoxRules.SelectedValueChanged += new System.EventHandler(this.listBoxRules_SelectedValueChanged);
            this.listBoxRules.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxRules_KeyDown);
            this.listBoxRules.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxRules_MouseDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCopy,
            this.menuPaste});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // menuCopy
            // 
            this.menuCopy.Image = Ranorex.Controls.Images.IconCopy16;
            this.menuCopy.Name = "menuCopy";
            resources.ApplyResources(this.menuCopy, "menuCopy");
            this.menuCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
            // 
            // menuPaste
            // 
            this.menuPaste.Image = Ranorex.Controls.Images.IconPaste16;
            this.menuPaste.Name = "menuPaste";
            resources.ApplyResources(this.menuPaste, "menuPaste");
            this.menuPaste.Click += new System.EventHandler(this.toolStripButtonPaste_Click);
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsAdd,
            this.tsDelete,
            this.tsEnableDisable});
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip2.Stretch = true;
            // 
            // tsAdd
            // 
            this.tsAdd.Image = Ranorex.Controls.Images.TestSuite_AddRun16;
            resources.ApplyResources(this.tsAdd, "tsAdd");
            this.tsAdd.Name = "tsAdd";
            this.tsAdd.Click += new System.EventHandler(this.tsAdd_Click);
            // 
            // tsDelete
            // 
            this.tsDelete.Image = Ranorex.Controls.Images.IconDelete16;
            resources.ApplyResources(this.tsDelete, "tsDelete");
            this.tsDelete.Name = "tsDelete";
            this.tsDelete.Click += new System.EventHandler(this.tsDelete_Click);
            // 
            // tsEnableDisable
            // 
            this.tsEnableDisable.Image = Ranorex.Controls.Images.MobileEnable16;
            resources.ApplyResources(this.tsEnableDisable, "tsEnableDisable");
            this.tsEnableDisable.Name = "tsEnableDisable";
            this.tsEnableDisable.Click += new System.EventHandler(this.tsEnableDisable_Click);
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // labelSelMsg
            // 
            this.labelSelMsg.AllowDrop = true;
            resources.ApplyResources(this.labelSelMsg, "labelSelMsg");
            this.labelSelMsg.AutoEllipsis = true;
            this.labelSelMsg.BackColor = System.Drawing.SystemColors.Control;
            this.labelSelMsg.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelSelMsg.Name = "labelSelMsg";
            // 
            // buttonRestoreDef
            // 
            resources.ApplyResources(this.buttonRestoreDef, "buttonRestoreDef");
            this.buttonRestoreDef.Name = "buttonRestoreDef";
            this.buttonRestoreDef.UseVisualStyleBackColor = true;
            this.buttonRestoreDef.Click += new System.EventHandler(this.buttonRestoreDef_Click);
            // 
            // ruleEditor
            // 
            resources.ApplyResources(this.ruleEditor, "ruleEditor");
            this.ruleEditor.Name = "ruleEditor";
            this.ruleEditor.ValueChanged += new System.EventHandler(this.ruleEditor_ValueChanged);
            // 
            // WeightRuleEditorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.buttonOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonRestoreDef);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.ruleEditor);
            this.Controls.Add(this.labelSelMsg);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WeightRuleEditorForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.WeightRuleEditorForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.WeightRuleEditorForm_KeyPress);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Display text plus value for list or combo entries. Equality and hash depend on the value
    /// alone, so two items with different texts but equal values compare equal.
    /// </summary>
    public class WrapItem<T>
    {
        private readonly string _text;
        private readonly T _value;

        public WrapItem(string text, T value)
        {
            _text = text;
            _value = value;
        }

        public T Value
        {
            get { return _value; }
        }

        public override string ToString()
        {
            return _text;
        }
        public override int GetHashCode()
        {
            // A null value makes both GetHashCode and Equals throw NullReferenceException.
            return _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var i = obj as WrapItem<T>;
            return i != null && _value.Equals(i._value);
        }
    }
}
