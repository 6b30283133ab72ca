/*
 * Shows an element's state and attributes as a grouped, two-column name/value list. Callers hand
 * over an element, either directly or through an IRxControl sender, and each update rebuilds the
 * whole list via UpdateFromCurrentElement: a General group first, then one group per capability
 * with the role in front. Each attribute row is coloured by whether it has a value and by its
 * weight, and the strongest weighted row is bolded. The selected value can be copied with Ctrl+C
 * or the context menu, and the link label opens a modal weight rule editor, then raises
 * WeightEditorOpened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.FormsTheme;

using Ranorex.Core.Reporting;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	/// <summary>
	/// A small details view of an element
	/// </summary>
	public class ElementOverview : UserControl, IRxControl
	{
		/// <summary>
		/// Shared state read by the list rebuild, the weight editor link and the
		/// CurrentElement/CurrentRoot properties; null makes the rebuild empty the list.
		/// </summary>
		Element currentElement = null;
        /// <summary>
        /// Assigned only when theming is enabled; otherwise it stays null.
        /// </summary>
        private IScrolly listScrolly;

		private System.ComponentModel.IContainer components;
		private ListViewNF lvElem;
		private System.Windows.Forms.ColumnHeader columnHeader18;
		private System.Windows.Forms.ColumnHeader columnHeader19;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem copyValueToolStripMenuItem;
        private System.Windows.Forms.LinkLabel linkLabelWeight;

        /// <summary>
        /// Raised after the weight rule editor has been shown.</summary>
		public event EventHandler WeightEditorOpened;

        /// <summary>
        /// Constructor for ElementOverview
        /// </summary>
		public ElementOverview()
		{
			InitializeComponent();
            // Theming of the menu and list scrollbars happens only when the theme manager is
            // enabled, so the control also works unthemed.
            if (WinFormsThemeManager.IsEnabled)
            {
                WinFormsThemeManager.Apply(contextMenuStrip1);
                WinFormsThemeManager.SetupScrolly(lvElem, out listScrolly);
            }
        }

        /// <summary>
        /// Maps straight onto the list view's Scrollable flag.
        /// </summary>
        public bool ShowScrollBars
        {
            get => lvElem.Scrollable;
            set => lvElem.Scrollable = value;
        }

        /// <summary>
        /// Rebuilds everything from currentElement on each call; with a null element only the items
        /// are cleared and the method returns early.
        /// </summary>
        public void UpdateFromCurrentElement()
        {
            if (currentElement == null) {
                lvElem.Items.Clear();
                return;
            }

            // Layout is suspended and rows are collected in a local list, then added in one
            // AddRange, so the list is not relaid out per row.
            lvElem.SuspendLayout ();

            lvElem.Items.Clear ();
            lvElem.Groups.Clear ();

            ListViewItem item = null;
            List<ListViewItem> items = new List<ListViewItem> ();

            ListViewGroup group;

            // general group

            group = lvElem.Groups.Add ("(GENERAL)", "General");

            items.Add(item = new ListViewItem (new [] { "Enabled", currentElement.Enabled.ToString () }));
            item.Group = group;
            items.Add(item = new ListViewItem (new [] { "Valid", currentElement.Valid.ToString () }));
            item.Group = group;
            items.Add(item = new ListViewItem (new [] { "Visible", currentElement.Visible.ToString () }));
            item.Group = group;

            // get all relevant capabilities

            List<Capability> caps = new List<Capability>(Util.GetStaticAndDynamicCapabilities(currentElement));
            // The role goes to index 0 so its group is created before the static and dynamic
            // capabilities.
            caps.Insert(0, currentElement.Role);

            // iterate capabilities

            int highWeight = 0;
            // Tracks the row to bold: the first attribute with a non-null value and the strictly
            // highest weight of at least 100. With weights 100, 200, 200 the first 200 row wins;
            // with only weights below 100, no row is bolded.
            ListViewItem lastHiWeightItem = null;

            foreach (Capability cap in caps) {

                group = lvElem.Groups.Add (cap.Name, cap.DisplayName);

                foreach (AttributeDescriptor att in cap.Attributes.Values) {

                    string val;
                    object o = null;

                    // get value
                    try {

                        // If reading or converting the value throws, val becomes "(Error)" and o
                        // stays null when the read itself fails, so the row gets the missing-value
                        // colour.
                        o = currentElement.GetAttributeValue(att.Name);

                        // convert value to presentable text
                        val = o != null ? ValueConverter.ToFriendlyString (o) : "";

                        // check if the value needs enum conversion..
                        if (o != null && att.ValueType != null && att.ValueType.IsEnum)
                        {
                            // Enum conversion runs only when the stored value's runtime type
                            // differs from the declared enum type, such as a raw number; a failure
                            // keeps the friendly string.
                            try
                            {
                                // do no attempt to convert numbers, they are probably bit masks..
                                if (o.GetType () != att.ValueType)
                                {
                                    // attempt to convert the value into an enum representation
                                    val = ((Enum)Enum.ToObject (att.ValueType, o)).ToString ();
                                }
                            } catch (Exception)
                            {
                            }
                        }

                    } catch (Exception) {
                        val = "(Error)";
                    }

                    // query weight

                    int weight = att.ResolveWeight(currentElement);

                    // create list item

                    string capName = att.DisplayName;

                    items.Add(item = new ListViewItem (new [] { capName, val }));

                    // A failed group assignment leaves the row ungrouped but still listed.
                    try {
                        item.Group = group;
                    } catch (Exception) {
                    }

                    // make unfulfilled weights dark

                    if (o == null)
                    {
                        // Colour rules: no value uses the highlight colour, weight below 100 uses
                        // the disabled colour, anything else uses normal text. A value with weight
                        // 50 is dimmed; a value with weight 150 is not.
                        var color = WinFormsThemeManager.Get(ThemeColors.Chrome2ForegroundHighlight);
                        item.ForeColor = color.Color;
                    }
                    else if (weight < 100)
                        item.ForeColor = WinFormsThemeManager.Get(ThemeColors.ControlForegroundDisabled).Color;
                    else
                        item.ForeColor = WinFormsThemeManager.Text.Color;

                    if(o != null)
                    {
                        if(weight > highWeight && weight >= 100)
                        {
                            highWeight = weight;
                            lastHiWeightItem = item;
                        }
                    }

                    // provide tool tip description and record descriptor

                    item.ToolTipText = att.Description + " (weight: " + weight + "; type: " + att.ValueType + ")";

                    // The descriptor is kept on the row for later lookups.
                    item.Tag = att;
                }
            }

            // make the most significant attribute bold

            if(lastHiWeightItem != null)
                lastHiWeightItem.Font = new Font(lastHiWeightItem.Font, FontStyle.Bold);

            lvElem.Items.AddRange(items.ToArray());

            lvElem.ResumeLayout ();
        }

        /// <summary>
        /// The current element shown in the overview
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element CurrentElement { get =>currentElement; set=>currentElement=value; }

        /// <summary>
        /// Returns the current element; setting it has no effect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Element CurrentRoot { get => currentElement;
            // The setter discards its value; the getter returns the current element.
            set { } }

		/// <summary>
		/// Determine the element from the sender's current element and call <c>UpdateFromCurrentElement()</c>
		/// </summary>
		public void UpdateModuleData(object sender, EventArgs e)
		{
			// The sender is expected to implement IRxControl; its current element replaces this
			// control's before the rebuild.
			IRxControl iface = sender as IRxControl;

            CurrentElement = iface.CurrentElement;

            UpdateFromCurrentElement();
		}

		/// <summary>
		/// Determine the element from the sender's current element and call <c>UpdateFromCurrentElement()</c>
		/// </summary>
		public void UpdateElementData(object sender, EventArgs e)
		{
			var iface = sender as IRxControl;
            // The element is stored before the disabled check, so even a skipped refresh changes
            // what the weight editor link uses.
            CurrentElement = iface.CurrentElement;

            // If element is deactivated then panel content is not updated.
            if (CurrentElement != null && CurrentElement.TopLevelAncestor != null && !CurrentElement.TopLevelAncestor.Enabled)
                return;

            // Reached only when the element is null, has no top-level ancestor, or that ancestor
            // is enabled.
            UpdateFromCurrentElement();
		}

		/// <summary>
		/// Update element data manually
		/// </summary>
		public void UpdateElementData(Element element)
        {
            // A null element here clears the list items.
            CurrentElement = element;
			UpdateFromCurrentElement();
		}

		/// <summary>
		/// Handle resize event to fill all available space...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvElem_Resize(object sender, EventArgs e)
		{
			// Width left after horizontal padding and a 20 pixel margin is split 2:3 between the
			// name and value columns. Example: width 220 with no padding gives 200, so 80 and 120;
			// below 6 the widths are left alone.
			int space = Width - Padding.Horizontal - 20;
			if(space < 6)
				return;

			lvElem.Columns[0].Width = 2*space/5;
			lvElem.Columns[1].Width = 3*space/5;
		}

		/// <summary>
		/// Handle key events, e.g. for copy to clipboard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvElem_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Control && e.KeyCode == Keys.C)
			{
				CopyCurrentItemValueToClipboard();
			}
		}

		/// <summary>
		/// Show context menu only if an item is selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			// The menu is cancelled when nothing is selected or the value column is empty,
			// matching the copy method's own empty check.
			if(lvElem.SelectedItems.Count == 0 || string.IsNullOrEmpty(lvElem.SelectedItems[0].SubItems[1].Text))
				e.Cancel = true;
		}

		/// <summary>
		/// Copy selected item's value to clipboard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void copyValueToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CopyCurrentItemValueToClipboard();
		}

		/// <summary>
		/// Copy the current item's value to the clipboard
		/// </summary>
		private void CopyCurrentItemValueToClipboard()
		{
			if(lvElem.SelectedItems.Count > 0)
			{
				// Only the value column of the first selected row is copied; the list allows one
				// selection.
				string s = lvElem.SelectedItems[0].SubItems[1].Text;
				if(!string.IsNullOrEmpty(s))
				{
					Libs.IO.ClipboardUtil.TryClipboardSetText(s);
				}
			}
		}

		void linkLabelWeight_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Opens the editor on the element's dynamic capability, or null without an element;
            // the dialog is modal, so the event fires only after it closes.
            WeightRuleEditorForm dialog = new WeightRuleEditorForm(currentElement == null ? null : currentElement.DynamicCapability);
            dialog.ShowDialog(this);

            if(WeightEditorOpened != null)
                WeightEditorOpened(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released, and only when called from Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Generated initializer, do not touch
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementOverview));
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.linkLabelWeight = new System.Windows.Forms.LinkLabel();
			this.lvElem = new ListViewNF();
			this.columnHeader18 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader19 = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyValueToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// copyValueToolStripMenuItem
			// 
			this.copyValueToolStripMenuItem.Name = "copyValueToolStripMenuItem";
			resources.ApplyResources(this.copyValueToolStripMenuItem, "copyValueToolStripMenuItem");
			this.copyValueToolStripMenuItem.Click += new System.EventHandler(this.copyValueToolStripMenuItem_Click);
			// 
			// linkLabelWeight
			// 
			this.linkLabelWeight.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.linkLabelWeight, "linkLabelWeight");
			this.linkLabelWeight.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.linkLabelWeight.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(169)))), ((int)(((byte)(245)))));
			this.linkLabelWeight.Name = "linkLabelWeight";
			this.linkLabelWeight.TabStop = true;
			this.linkLabelWeight.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(108)))), ((int)(((byte)(177)))));
			this.linkLabelWeight.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelWeight_LinkClicked);
			// 
			// lvElem
			// 
			this.lvElem.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lvElem.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader18,
            this.columnHeader19});
			this.lvElem.ContextMenuStrip = this.contextMenuStrip1;
			resources.ApplyResources(this.lvElem, "lvElem");
			this.lvElem.DragLineVisible = false;
			this.lvElem.FullRowSelect = true;
			this.lvElem.EnableCustomGroupHeader = true;
			this.lvElem.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvElem.MultiSelect = false;
			this.lvElem.Name = "lvElem";
			this.lvElem.ShowItemToolTips = true;
			this.lvElem.UseCompatibleStateImageBehavior = false;
			this.lvElem.View = System.Windows.Forms.View.Details;
			this.lvElem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvElem_KeyDown);
			this.lvElem.Resize += new System.EventHandler(this.lvElem_Resize);
			// 
			// columnHeader18
			// 
			resources.ApplyResources(this.columnHeader18, "columnHeader18");
			// 
			// columnHeader19
			// 
			resources.ApplyResources(this.columnHeader19, "columnHeader19");
			// 
			// ElementOverview
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.linkLabelWeight);
			this.Controls.Add(this.lvElem);
			this.Name = "ElementOverview";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
