/*
 * A WinForms control that edits one weight rule condition, made of a source, an attribute name and
 * a regex match pattern. UpdateGui copies the condition into the three inputs while the updating
 * flag is raised. User edits go through OnValueChanged, which first notifies ValueChanged
 * listeners and then calls UpdateFromGui. UpdateFromGui writes back only when the pattern parses
 * and something differs from the model. Attribute names come from the owning rule's capability,
 * looked up through ElementEngine. The remove link hands the editor to its WeightRuleEditor owner
 * and then disposes it.
 */
namespace Ranorex.Controls
{
        using System;
        using System.Collections;
        using System.ComponentModel;
        using System.Drawing;
        using System.Text.RegularExpressions;
        using System.Windows.Forms;
        using System.Drawing.Drawing2D;
        using Ranorex.Controls.WinFormsTheme;
        using Ranorex.Core;
        using static Ranorex.Core.AttributeWeightConfig;

        public class WeightRuleConditionEditor : UserControl
        {
                /// <summary>
                /// Only UpdateGui reads this rule, and only for its Capability, which selects the
                /// attribute names offered.
                /// </summary>
                private WeightRule ownerRule;
                /// <summary>
                /// The model edited in place; UpdateFromGui assigns its Source, Attribute and Match
                /// directly.
                /// </summary>
                private WeightRuleCondition _cond;
                /// <summary>
                /// True only while UpdateGui runs; OnValueChanged ignores every event raised during
                /// that time.
                /// </summary>
                private Boolean updating;
                private IContainer components;
                private ComboBox comboBoxSource;
                private ComboBox comboBoxAttr;
                private TextBox textBoxMatch;
                private LinkLabel linkLabelRemove;
                private System.Windows.Forms.Label label1;
                private System.Windows.Forms.Label label2;
                private System.Windows.Forms.Label label3;
                private ToolTip toolTip;

                /// <summary>
                /// The owner is stored for the remove link, which calls Owner.RemoveCondition;
                /// clicking it with a null owner would throw.
                /// </summary>
                public WeightRuleConditionEditor(WeightRuleEditor owner)
                {
                        InitializeComponent();

                        // The theme is applied after InitializeComponent, so the controls it
                        // styles already exist.
                        Owner = owner;

                        // apply theme
                        WinFormsThemeManager.Apply(this, true);
                }

                public event EventHandler ValueChanged;

                /// <summary>
                /// Only the remove link uses this property.
                /// </summary>
                public WeightRuleEditor Owner { get; set; }

                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                public WeightRule OwnerRule
                {
                        get
                        {
                                return ownerRule;
                        }

                        set
                        {
                                ownerRule = value;
                                // UpdateGui does nothing while Condition is null, so OwnerRule and
                                // Condition can be set in either order. Once both are set, the
                                // attribute list is filled and the values are shown.
                                UpdateGui();
                        }
                }

                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                public WeightRuleCondition Condition
                {
                        get
                        {
                                return _cond;
                        }

                        set
                        {
                                _cond = value;
                                // The new condition's values replace whatever the user had typed,
                                // and no ValueChanged event is raised for that.
                                UpdateGui();
                        }
                }

                public void UpdateGui()
                {
                        try
                        {
                                // Suppresses OnValueChanged while the controls are filled from the
                                // model, so setting Text here does not write back into the
                                // condition; finally clears it even if filling throws.
                                updating = true;

                                if(Condition != null)
                                {
                                        // The source list is a drop-down list, so it cannot take
                                        // free text; if no item's text equals the source, the
                                        // previous selection stays.
                                        SelectComboText(comboBoxSource, Condition.Source);
                                        Capability capability;

                                        // The attribute list is refilled only when the rule's
                                        // capability is found; otherwise the old items remain.
                                        if(OwnerRule != null && ElementEngine.Instance.CapabilityLookup.TryGetValue(OwnerRule.Capability, out capability))
                                        {
                                                // The capability's Attributes keys become the
                                                // suggestions, for example every attribute name that
                                                // capability defines. An empty key set leaves the
                                                // list empty.
                                                FillCombo(comboBoxAttr, capability.Attributes.Keys);
                                        }

                                        // The attribute box allows free text, so a name missing
                                        // from the list is still shown.
                                        comboBoxAttr.Text = Condition.Attribute;
                                        // Match is a Regex, so ToString yields its pattern text,
                                        // which is what the box edits.
                                        textBoxMatch.Text = Condition.Match.ToString();
                                }
                        }
                        finally
                        {
                                updating = false;
                        }
                }

                public void UpdateFromGui()
                {
                        // While the pattern is invalid, IsDirty is false, so source and attribute
                        // edits are held back too until the pattern parses.
                        if(IsDirty())
                        {
                                // The pattern is rebuilt from the same box text that IsDirty has
                                // just parsed successfully.
                                var match = TryCreateRegex();
                                Condition.Source = comboBoxSource.Text;
                                Condition.Attribute = comboBoxAttr.Text;
                                Condition.Match = match ?? Condition.Match;
                        }
                }

                /// <summary>
                /// Condition must be set; it is dereferenced without a null check.
                /// </summary>
                public Boolean IsDirty()
                {
                        // An unparseable pattern makes the editor report clean no matter what else
                        // changed.
                        var match = TryCreateRegex();
                        if(match == null)
                        {
                                return false;
                        }
                        // Patterns are compared as text, so "a" and "(?:a)" count as different.
                        return (Condition.Source != comboBoxSource.Text)
                        || (Condition.Attribute != comboBoxAttr.Text)
                        || (Condition.Match.ToString() != match.ToString());
                }

                /// <summary>
                /// Replaces all items with the collection's elements in enumeration order. The
                /// finally block keeps SuspendLayout and ResumeLayout paired even if the
                /// enumeration throws.
                /// </summary>
                private static void FillCombo(ComboBox cb, IEnumerable collection)
                {
                        try
                        {
                                cb.SuspendLayout();
                                cb.Items.Clear();

                                foreach(var item in collection)
                                {
                                        cb.Items.Add(item);
                                }
                        }
                        finally
                        {
                                cb.ResumeLayout();
                        }
                }

                /// <summary>
                /// Selects the first item whose ToString equals the text exactly, so the comparison
                /// is case sensitive. A text with no matching item changes nothing.
                /// </summary>
                private static void SelectComboText(ComboBox cb, String text)
                {
                        foreach(var item in cb.Items)
                        {
                                if(item.ToString() == text)
                                {
                                        cb.SelectedItem = item;
                                        break;
                                }
                        }
                }

                /// <summary>
                /// Null means the pattern does not parse; callers use it as the invalid signal.
                /// </summary>
                private Regex TryCreateRegex()
                {
                        try
                        {
                                // This runs on every keystroke in the match box, so a new Regex is
                                // built each time.
                                return new Regex(textBoxMatch.Text, RegexOptions.Compiled);
                        }
                        catch (Exception)
                        {
                                return null;
                        }
                }

                /// <summary>
                /// Clicking the link removes this editor from its owner.
                /// </summary>
                private void linkLabelRemove_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
                {
                        // Raised before removal so listeners are notified while this editor is
                        // still attached to its owner.
                        OnValueChanged(this, EventArgs.Empty);
                        // The true argument is passed through unchanged to the owner's removal
                        // logic.
                        Owner.RemoveCondition(this, true);
                        // The control is disposed here, so it must not be used after removal.
                        Dispose();
                }

                /// <summary>
                /// This runs when focus leaves the match box, so an invalid pattern is reported
                /// once per exit rather than on every keystroke.
                /// </summary>
                private void textBoxMatch_Leave(Object sender, EventArgs e)
                {
                        // Only a warning: the text is kept and the condition keeps its last valid
                        // Match.
                        if(TryCreateRegex() == null)
                        {
                                MessageBox.Show("The specified regular expression '" + textBoxMatch.Text + "' is invalid.\r\nPlease correct the syntax of your expression.", "Invalid expression", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                }

                /// <summary>
                /// One handler is shared by all three inputs.
                /// </summary>
                private void OnValueChanged(Object sender, EventArgs e)
                {
                        if(!updating)
                        {
                                if(ValueChanged != null)
                                {
                                        // Handlers run before UpdateFromGui, so they still see the
                                        // old condition values.
                                        ValueChanged(this, EventArgs.Empty);
                                }

                                // Each accepted event therefore writes the current box contents
                                // into the condition, as long as the pattern parses.
                                UpdateFromGui();
                        }
                }

                /// <summary>
                /// components holds the ToolTip, so disposing it here releases the tooltip together
                /// with the control.
                /// </summary>
                protected override void Dispose(Boolean disposing)
                {
                        if(disposing)
                        {
                                if(components != null)
                                {
                                        components.Dispose();
                                }
                        }

                        base.Dispose(disposing);
                }

                /// <summary>
                /// Builds the child controls and loads their texts, layout and tooltips from the
                /// class's resources. The source list gets three resource items and raises
                /// OnValueChanged on SelectionChangeCommitted, which fires only for user choices.
                /// The attribute box and the match box raise it on TextChanged, which also fires
                /// when UpdateGui sets Text in code; the updating flag exists for that case.
                /// </summary>
                private void InitializeComponent()
                {
                        components = new Container();
                        var resources = new System.ComponentModel.ComponentResourceManager(typeof(WeightRuleConditionEditor));
                        comboBoxSource = new System.Windows.Forms.ComboBox();
                        comboBoxAttr = new System.Windows.Forms.ComboBox();
                        textBoxMatch = new System.Windows.Forms.TextBox();
                        linkLabelRemove = new System.Windows.Forms.LinkLabel();
                        label1 = new System.Windows.Forms.Label();
                        label2 = new System.Windows.Forms.Label();
                        label3 = new System.Windows.Forms.Label();
                        toolTip = new System.Windows.Forms.ToolTip(components);
                        SuspendLayout();
                        //
                        // comboBoxSource
                        //
                        comboBoxSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        comboBoxSource.FormattingEnabled = true;
                        comboBoxSource.Items.AddRange(new object[] {
                            resources.GetString("comboBoxSource.Items"),
                            resources.GetString("comboBoxSource.Items1"),
                            resources.GetString("comboBoxSource.Items2")});
                        resources.ApplyResources(comboBoxSource, "comboBoxSource");
                        comboBoxSource.Name = "comboBoxSource";
                        toolTip.SetToolTip(comboBoxSource, resources.GetString("comboBoxSource.ToolTip"));
                        comboBoxSource.SelectionChangeCommitted += new System.EventHandler(this.OnValueChanged);
                        //
                        // comboBoxAttr
                        //
                        comboBoxAttr.FormattingEnabled = true;
                        resources.ApplyResources(comboBoxAttr, "comboBoxAttr");
                        comboBoxAttr.Name = "comboBoxAttr";
                        toolTip.SetToolTip(comboBoxAttr, resources.GetString("comboBoxAttr.ToolTip"));
                        comboBoxAttr.TextChanged += new System.EventHandler(this.OnValueChanged);
                        //
                        // textBoxMatch
                        //
                        resources.ApplyResources(textBoxMatch, "textBoxMatch");
                        textBoxMatch.Name = "textBoxMatch";
                        toolTip.SetToolTip(textBoxMatch, resources.GetString("textBoxMatch.ToolTip"));
                        textBoxMatch.TextChanged += new System.EventHandler(this.OnValueChanged);
                        textBoxMatch.Leave += new System.EventHandler(this.textBoxMatch_Leave);
                        //
                        // linkLabelRemove
                        //
                        linkLabelRemove.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
                        resources.ApplyResources(linkLabelRemove, "linkLabelRemove");
                        linkLabelRemove.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                        linkLabelRemove.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
                        linkLabelRemove.Name = "linkLabelRemove";
                        linkLabelRemove.TabStop = true;
                        linkLabelRemove.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
                        linkLabelRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRemove_LinkClicked);
                        //
                        // label1
                        //
                        resources.ApplyResources(label1, "label1");
                        label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
                        label1.Name = "label1";
                        //
                        // label2
                        //
                        resources.ApplyResources(label2, "label2");
                        label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
                        label2.Name = "label2";
                        //
                        // label3
                        //
                        resources.ApplyResources(label3, "label3");
                        label3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
                        label3.Name = "label3";
                        //
                        // WeightRuleConditionEditor
                        //
                        AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                        Controls.Add(label3);
                        Controls.Add(label2);
                        Controls.Add(label1);
                        Controls.Add(linkLabelRemove);
                        Controls.Add(textBoxMatch);
                        Controls.Add(comboBoxAttr);
                        Controls.Add(comboBoxSource);
                        resources.ApplyResources(this, "$this");
                        Name = "WeightRuleConditionEditor";
                        ResumeLayout(false);
                        PerformLayout();
                }

        }
}
