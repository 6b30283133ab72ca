/*
 * Lets the user edit one WeightRule. Setting Rule copies the rule's name, capability, attribute,
 * operator and weight into the controls, and builds one WeightRuleConditionEditor per condition in
 * panelConds. Every later control change goes through OnValueChanged, which raises ValueChanged
 * and then copies the scalar fields back to the rule through UpdateFromGui. The updating flag
 * turns that write-back off while UpdateGui fills the controls. Conditions live as editor controls
 * in the panel and are laid out again by LayoutRows after each add or remove, with the add button
 * always placed last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Core;
using System.Drawing;
using static Ranorex.Core.AttributeWeightConfig;
using System.ComponentModel;

namespace Ranorex.Controls
{
	using ComboBox = System.Windows.Forms.ComboBox;
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	public partial class WeightRuleEditor : UserControl
	{
		/// <summary>
		/// Raised on each user change, before the edited values are copied back into the rule.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// The Rule setter rebuilds every control from this field, including the condition editors.
		/// </summary>
		private WeightRule rule;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WeightRule Rule
		{
			get { return rule; }
			set
			{
				rule = value;
				UpdateGui();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Capability DynamicCapability { get; set; }

		protected override CreateParams CreateParams
		{
			get
			{
				return ControlsUtil.CheckParams(base.CreateParams);
			}
		}

		/// <summary>
		/// True only inside UpdateGui, so change events fired by filling controls neither raise
		/// ValueChanged nor write partly filled values back.
		/// </summary>
		private bool updating;
		/// <summary>
		/// Set when a synced add or remove changes the rule's condition list; cleared by
		/// UpdateFromGui.
		/// </summary>
		private bool listChanged;
		/// <summary>
		/// Set by any key-up in the weight box, so typed text counts as an edit before Value
		/// changes; only UpdateGui clears it.
		/// </summary>
		private bool numValDirty;

		public WeightRuleEditor()
		{
			InitializeComponent();

			buttonAddCond.Margin = new Padding(10);
		}

		/// <summary>
		/// With no rule this always returns false. Otherwise it is true if any control differs from
		/// the rule, any condition editor is dirty, the condition list changed, or the weight was
		/// typed into.
		/// </summary>
		public bool IsDirty()
		{
			var dirty = listChanged;

			if (Rule == null)
			{
				return false;
			}

			foreach (var control in GetConditionEditors())
			{
				var ed = (WeightRuleConditionEditor)control;
				if (ed.IsDirty())
				{
					dirty = true;
					break;
				}
			}
			return
				Rule.Name != textBoxRuleName.Text ||
				Rule.Capability != comboBoxCap.Text ||
				Rule.ConditionsOperator != (radioButtonAll.Checked ? WeightRule.BooleanOperator.And : WeightRule.BooleanOperator.Or) ||
				Rule.Attribute != comboBoxAttr.Text ||
				Rule.SetWeight != (int)numWeight.Value ||
				dirty || numValDirty;
		}

		private void buttonAddCond_Click(object sender, EventArgs e)
		{
			// A Regex with an empty pattern matches any input; sync true appends the condition to
			// the rule itself.
			AddCondition(new WeightRuleCondition("self", "", new System.Text.RegularExpressions.Regex(""), false), true);
			OnValueChanged(this, EventArgs.Empty);
		}

		private static void FillCombo(ComboBox cb, IEnumerable descriptors)
		{
			try
			{
				cb.SuspendLayout();
				cb.Items.Clear();
				foreach (var desc in descriptors)
				{
					cb.Items.Add(desc);
				}
			}
			finally
			{
				cb.ResumeLayout();
			}
		}

		/// <summary>
		/// Selects the first item whose display text matches. If none matches, the text is appended
		/// as a plain string item and selected, e.g. a capability missing from the engine list
		/// still shows.
		/// </summary>
		private static void SelectComboText(ComboBox cb, string text)
		{
			foreach (var item in cb.Items)
			{
				if (cb.GetItemText(item) == text)
				{
					cb.SelectedItem = item;
					return;
				}
			}
			//add custom item if not found
			cb.SelectedIndex = cb.Items.Add(text);
		}

		private void UpdateGui()
		{
			updating = true;
			if (Rule != null)
			{
				numValDirty = false;
				textBoxRuleName.Text = Rule.Name;
				comboBoxCap.Text = Rule.Capability;
				radioButtonAny.Checked = (Rule.ConditionsOperator == WeightRule.BooleanOperator.Or);
				radioButtonAll.Checked = (Rule.ConditionsOperator == WeightRule.BooleanOperator.And);
				numWeight.Value = (decimal)rule.SetWeight;

				// The capability is selected only after the list is refilled; selecting it fires
				// comboBoxCap_SelectedIndexChanged, which fills the attribute list that the next
				// line relies on.
				FillCombo(comboBoxCap, Core.ElementEngine.Instance.Capabilities.Values);
				if (DynamicCapability != null && DynamicCapability.Attributes.Count > 0)
				{
					// The dynamic capability is shown first, and only when it has attributes.
					comboBoxCap.Items.Insert(0, DynamicCapability);
				}

				SelectComboText(comboBoxCap, Rule.Capability);
				comboBoxAttr.Text = Rule.Attribute;

				var eds = new List<Control>();

				foreach (var cond in Rule.Conditions)
				{
					eds.Add(CreateCondEditor(cond));
				}

				// disposeCurrent true disposes the editors of the previously shown rule.
				LayoutRows(eds, true);

				panelConds.ResumeLayout();
			}
			else
			{
				// With no rule, every control is emptied and neither radio button is checked.
				textBoxRuleName.Text = "";
				radioButtonAny.Checked = false;
				radioButtonAll.Checked = false;
				comboBoxAttr.Items.Clear();
				comboBoxAttr.Text = "";
				comboBoxCap.Items.Clear();
				comboBoxCap.Text = "";
				numWeight.Value = 0;
				ControlsUtil.ClearControlCollection(panelConds.Controls, false);
			}
			updating = false;
		}

		/// <summary>
		/// Only scalar fields are copied; conditions change through their own editors and through
		/// AddCondition or RemoveCondition.
		/// </summary>
		private void UpdateFromGui()
		{
			if (IsDirty())
			{
				listChanged = false;

				Rule.Name = textBoxRuleName.Text;
				Rule.Capability = comboBoxCap.Text;
				Rule.ConditionsOperator = radioButtonAll.Checked ? WeightRule.BooleanOperator.And : WeightRule.BooleanOperator.Or;
				Rule.Attribute = comboBoxAttr.Text;
				Rule.SetWeight = (int)numWeight.Value;
			}
		}

		/// <summary>
		/// Current editors are detached without disposing, then laid out again with the new one
		/// appended. With sync false the condition is only shown; with sync true Rule must be set.
		/// ValueChanged is not raised here.
		/// </summary>
		public void AddCondition(WeightRuleCondition weightRuleCondition, bool sync)
		{
			var conds = new List<Control>();
			var currentConds = GetConditionEditors();

			ControlsUtil.ClearControlCollection(panelConds.Controls, false);

			foreach (var c in currentConds)
			{
				conds.Add(c);
			}

			if (sync)
			{
				rule.Conditions.Add(weightRuleCondition);
				listChanged = true;
			}

			var newCondEd = (WeightRuleConditionEditor)CreateCondEditor(weightRuleCondition);
			conds.Add(newCondEd);

			LayoutRows(conds, false);
			panelConds.ScrollControlIntoView(buttonAddCond);
		}

		/// <summary>
		/// The editor is disposed; with sync true the condition also leaves the rule and
		/// ValueChanged fires.
		/// </summary>
		public void RemoveCondition(WeightRuleConditionEditor condEd, bool sync)
		{
			var conds = new List<Control>();
			var cond = condEd.Condition;

			conds.AddRange(GetConditionEditors());

			if (sync)
			{
				rule.Conditions.Remove(cond);
				listChanged = true;
			}

			conds.Remove(condEd);

			condEd.Dispose();

			LayoutRows(conds, false);

			if (sync)
			{
				OnValueChanged(this, EventArgs.Empty);
			}
		}

		private void LayoutRows(List<Control> controlsToAdd, bool disposeCurrent)
		{
			// Scrolling to the top first keeps the Top values below relative to the panel origin
			// instead of the scrolled view.
			var pos = panelConds.AutoScrollPosition;
			if (pos.Y < 0)
			{
				panelConds.AutoScrollPosition = new Point(0, 0);
			}

			int curRowTop = 0;
			foreach (Control control in controlsToAdd)
			{
				control.Top = curRowTop;

				// Width leaves room for a vertical scroll bar so rows do not go under it.
				int width = (groupBoxConds.Size.Width - control.Margin.Horizontal - SystemInformation.VerticalScrollBarWidth);

				control.SetBounds(control.Margin.Left, curRowTop, width, control.Height);

				// Example: two rows of height 30 with vertical margin 6 get tops 0 and 36, and the
				// button 72.
				curRowTop += control.Height + control.Margin.Vertical;
			}

			// add additional button
			buttonAddCond.Top = curRowTop;
			controlsToAdd.Add(buttonAddCond);

			panelConds.SuspendLayout();
			// The button is taken out before the clear so that disposeCurrent never disposes it.
			panelConds.Controls.Remove(buttonAddCond);

			// clear panel
			ControlsUtil.ClearControlCollection(panelConds.Controls, disposeCurrent);

			foreach (var control in controlsToAdd)
			{
				control.Visible = true;
			}

			// fill panel  
			panelConds.Controls.AddRange(controlsToAdd.ToArray());
			panelConds.ScrollControlIntoView(buttonAddCond);
			panelConds.ResumeLayout();
		}

		/// <summary>
		/// Skips the add button and any other non-editor control.
		/// </summary>
		private List<Control> GetConditionEditors()
		{
			var conds = new List<Control>();
			foreach (Control ctrl in panelConds.Controls)
			{
				if (ctrl is WeightRuleConditionEditor)
				{
					conds.Add(ctrl);
				}
			}
			return conds;
		}

		private Control CreateCondEditor(WeightRuleCondition weightRuleCondition)
		{
			var ed = new WeightRuleConditionEditor(this);
			ed.Left = ed.Margin.Horizontal;
			ed.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			ed.OwnerRule = this.Rule;
			ed.Condition = weightRuleCondition;
			// Edits inside a condition editor raise this control's ValueChanged and write-back.
			ed.ValueChanged += OnValueChanged;
			return ed;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (!updating)
			{
				if (ValueChanged != null)
				{
					ValueChanged(this, EventArgs.Empty);
				}

				UpdateFromGui();
			}
		}

		private void comboBoxCap_SelectedIndexChanged(object sender, EventArgs e)
		{
			// SelectedItem is a string when SelectComboText added a custom entry; then only the
			// rule's current attribute is offered, or nothing without a rule.
			var cap = comboBoxCap.SelectedItem as Capability;
			FillCombo(comboBoxAttr, cap != null ? cap.Attributes.Values : (Rule != null ? new[] { Rule.Attribute } : new string[] { }));
		}

		/// <summary>
		/// On a user's attribute choice, the weight becomes the attribute's resolved weight if
		/// above 99, else 0, e.g. 150 stays 150 and 50 becomes 0.
		/// </summary>
		private void comboBoxAttr_SelectedIndexChanged(object sender, EventArgs e)
		{
			Capability cap;
			if (updating)
			{
				return;
			}

			if (comboBoxAttr.SelectedItem != null)
			{
				if (ElementEngine.Instance.CapabilityLookup.TryGetValue(comboBoxCap.Text, out cap))
				{
					AttributeDescriptor attr = null;
					if (cap.Attributes.TryGetValue(comboBoxAttr.Text, out attr))
					{
						var attWeight = attr.ResolveWeight(null);
						numWeight.Value = attWeight > 99 ? attWeight : 0;
					}
				}
			}
		}

		private void linkLabelAttrOverview_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Only one overview form is open at a time; closing it clears the field, so the next
			// click opens a new one.
			if (aof == null)
			{
				aof = new AttributeOverviewForm(DynamicCapability);
				aof.Show(this);
				aof.FormClosed += (object s, FormClosedEventArgs a) => aof = null;
			}
		}

		private AttributeOverviewForm aof;

		private void numWeight_OnKeyUp(object sender, KeyEventArgs e)
		{
			numValDirty = true;
			OnValueChanged(sender, e);
		}
	}
}
