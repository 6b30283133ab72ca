using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ranorex.Core;

namespace Ranorex.Controls
{
	using CheckBox = System.Windows.Forms.CheckBox;
	/// <summary>
	/// Display a module. Provide switch to Image navigator.
	/// </summary>
	public class ElementNavigationPanel : UserControl, IRxControl
	{
		Element currentElement = null;
		Element currentRoot = null;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainerFull;
		private System.Windows.Forms.SplitContainer splitContainerLower;
		private ElementTreeAdv elementTree;
		private ElementImageNavigator elementImageNavigator;
		private Ranorex.Controls.ElementOverview elementOverview;
		private System.Windows.Forms.CheckBox checkBoxShowImageNav;
		private System.Windows.Forms.CheckBox checkBoxShowOverview;
		private System.Windows.Forms.CheckBox checkBoxShowTree;
		private System.Windows.Forms.Panel checkBoxesPanel;

        /// <summary>
        /// Constructor for ElementNavigationPanel
        /// </summary>
		public ElementNavigationPanel()
		{
			InitializeComponent();

			elementTree.ShowSendToRepository = true;

			// Multicast handlers run in subscription order. The sibling updates therefore run
			// before this panel's own handler re-raises InternalStatusChanged, so the panel's
			// listeners see the siblings already refreshed. The checkbox handlers rely on these
			// subscriptions already existing, because all three boxes start checked.
			elementImageNavigator.InternalStatusChanged += elementTree.UpdateElementData;
			elementImageNavigator.InternalStatusChanged += elementOverview.UpdateElementData;
			elementImageNavigator.InternalStatusChanged += elementImageNavigator_InternalStatusChanged;

			// The tree feeds the navigator and the overview in the same way. Keep the re-raising
			// handler last.
			elementTree.InternalStatusChanged += elementImageNavigator.UpdateElementData;
			elementTree.InternalStatusChanged += elementOverview.UpdateElementData;
			elementTree.InternalStatusChanged += elementTree_InternalStatusChanged;
		}

		/// <summary>
		/// Implementation of the internal status changed event.
		/// </summary>
		public event EventHandler InternalStatusChanged;

		/// <summary>
		/// The current <see cref="Ranorex.Core.Element"/> in the <see cref="ElementNavigationPanel"/>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element CurrentElement
		{
			// Setting only stores the value and does not update the child controls. Use
			// UpdateElementData(Element) to push an element to them.
			set
			{
				currentElement = value;
			}
			get
			{
				return currentElement;
			}
		}

		/// <summary>
		/// Retrieving the <see cref="ElementTreeAdv"/>.
		/// </summary>
		public ElementTreeAdv ElementTree { get { return elementTree; } }

		/// <summary>
		/// The current <see cref="Ranorex.Core.Element"/> selected as Root in the <see cref="ElementNavigationPanel"/>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element CurrentRoot
		{
			// Setting only stores the value; the child controls keep their own root.
			set
			{
				currentRoot = value;
			}
			get
			{
				return currentRoot;
			}
		}

		/// <summary>
		/// Determines if highlighting is active.
		/// </summary>
		public bool IsHighlightActive { get { return elementTree.IsHighlightingActive; } }

		/// <summary>
		/// Handling of the modified module event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void UpdateModuleData(object sender, EventArgs e)
		{
			// Senders that do not implement IRxControl are ignored entirely. The children receive
			// the original sender and read its state themselves.
			var iface = sender as IRxControl;
			if(iface != null)
			{
				elementOverview.UpdateModuleData(sender, e);
				elementTree.UpdateModuleData(sender, e);
				elementImageNavigator.UpdateModuleData(sender, e);

				currentElement = iface.CurrentElement;
				currentRoot = iface.CurrentRoot;
			}
		}


		/// <summary>
		/// Handling of the modified element event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void UpdateElementData(object sender, EventArgs e)
		{
			var iface = sender as IRxControl;
			if(iface != null)
			{
				elementOverview.UpdateElementData(sender, e);
				elementTree.UpdateElementData(sender, e);
				elementImageNavigator.UpdateElementData(sender, e);

				// Unlike UpdateModuleData, this leaves the stored root unchanged.
				currentElement = iface.CurrentElement;
			}
		}

		/// <summary>
		/// Manually update the element data for UI.
		/// </summary>
		/// <param name="element"></param>
		public void UpdateElementData(Element element)
		{
			// A null element leaves both the children and the stored element unchanged.
			if (element == null)
				return;

			elementOverview.UpdateElementData(element);
			elementTree.UpdateElementData(element);
			elementImageNavigator.UpdateElementData(element);

			currentElement = element;
		}


		/// <summary>
		/// Initializes the <see cref="ElementNavigationPanel"/>.
		/// </summary>
		public void InitNavigationPanel()
		{
			// make sure current element data is up to date
			elementTree.UpdateCurrentHost();
			// After the host refresh, the tree is the source of both values.
			currentElement = elementTree.CurrentElement;
			currentRoot = elementTree.CurrentRoot;
		}

		/// <summary>
		/// Events should always be implemented like this.<para/>
		/// OnInternalStatusChanged provides a place to do some precalculation before everyone gets the event.<para />
		/// This method also allows derived classes to catch the event they are raising by overriding the method
		/// instead of subscribing to it.
		/// </summary>
		/// <param name="e"> A <see cref="System.EventArgs"/> that contains the event data.</param>
		protected internal virtual void OnInternalStatusChanged(EventArgs e)
		{
			if (InternalStatusChanged != null)
			{
				InternalStatusChanged(this, e);
			}
		}

		/// <summary>
		/// Update the display if the selected element changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void elementTree_InternalStatusChanged(object sender, EventArgs e)
		{
			currentElement = elementTree.CurrentElement;
			currentRoot = elementTree.CurrentRoot;
			OnInternalStatusChanged(EventArgs.Empty);
		}


		/// <summary>
		/// Update the display if the selected element changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void elementImageNavigator_InternalStatusChanged(object sender, EventArgs e)
		{
			currentElement = elementImageNavigator.CurrentElement;
			// The root always comes from the tree; the navigator supplies only the element.
			currentRoot = elementTree.CurrentRoot;
			OnInternalStatusChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Set focus to the control, when the MouseEnter event is raised. Needed for the special functions.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void elementImageNavigator_MouseEnter(object sender, EventArgs e)
		{
			elementImageNavigator.Focus();
		}

		/// <summary>
		/// Show or hide overview panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void checkBoxShowOverview_CheckedChanged(object sender, EventArgs e)
		{
			// Subscriptions stay in matched pairs. CheckedChanged fires only on a real change, so
			// each off/on cycle removes and re-adds exactly one handler. A duplicate subscription
			// would refresh the overview twice per change. Showing the panel again does not
			// refresh it; it catches up at the next status change.
			SetPanelVisibility();
			SetEnabled();

			bool visible = checkBoxShowOverview.Checked;
			if (visible)
			{
				// update ElementData while panel is shown
				elementImageNavigator.InternalStatusChanged += elementOverview.UpdateElementData;
				elementTree.InternalStatusChanged += elementOverview.UpdateElementData;
			}
			else
			{
				// don't update ElementData while panel is hidden
				elementImageNavigator.InternalStatusChanged -= elementOverview.UpdateElementData;
				elementTree.InternalStatusChanged -= elementOverview.UpdateElementData;
			}
		}
		/// <summary>
		/// Show or hide image navigator panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void checkBoxShowImageNav_CheckedChanged(object sender, EventArgs e)
		{
			// Only the tree feeds the navigator, so only that subscription is toggled.
			SetPanelVisibility();
			SetEnabled();

			bool visible = checkBoxShowImageNav.Checked;
			if (visible)
			{
				// update ElementData while panel is shown
				elementTree.InternalStatusChanged += elementImageNavigator.UpdateElementData;
			}
			else
			{
				// don't update ElementData while panel is hidden
				elementTree.InternalStatusChanged -= elementImageNavigator.UpdateElementData;
			}
		}
		/// <summary>
		/// Show or hide tree panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void checkBoxShowTree_CheckedChanged(object sender, EventArgs e)
		{
			// Only the navigator feeds the tree, so only that subscription is toggled.
			SetPanelVisibility();
			SetEnabled();

			bool visible = checkBoxShowTree.Checked;
			if (visible)
			{
				// update ElementData while panel is shown
				elementImageNavigator.InternalStatusChanged += elementTree.UpdateElementData;
			}
			else
			{
				// don't update ElementData while panel is hidden
				elementImageNavigator.InternalStatusChanged -= elementTree.UpdateElementData;
			}
		}

		/// <summary>
		/// General function to set panel visibility state
		/// </summary>
		void SetPanelVisibility()
		{
			// The lower container is collapsed as a whole only when both of its panels are hidden,
			// and in that case neither of its own panels is collapsed. Example: navigator off and
			// overview on collapses lower Panel1 while full Panel2 stays shown. All three off
			// cannot happen because SetEnabled locks the last checked box.
			splitContainerFull.Panel1Collapsed = !checkBoxShowTree.Checked;
			splitContainerFull.Panel2Collapsed = !checkBoxShowOverview.Checked && !checkBoxShowImageNav.Checked;
			splitContainerLower.Panel1Collapsed = !checkBoxShowImageNav.Checked && checkBoxShowOverview.Checked;
			splitContainerLower.Panel2Collapsed = checkBoxShowImageNav.Checked  && !checkBoxShowOverview.Checked;
		}

		/// <summary>
		/// Set enabled state of checkboxes.
		/// Disables the only checked checkbox if exactly one is checked, otherwise enables all.
		/// </summary>
		void SetEnabled()
		{
			CheckBox[] c = new CheckBox[] { checkBoxShowTree, checkBoxShowOverview, checkBoxShowImageNav };
			int num = 0;
			CheckBox cb = null;
			foreach (CheckBox box in c)
			{
				if (box.Checked)
				{
					num++;
					cb = box;
				}
			}
			// Example: with only the tree checked, its box is disabled so the last visible panel
			// cannot be hidden. Checking another box makes num 2 and re-enables all three.
			// Unchecked boxes are never disabled, so the others stay usable.
			if (num == 1)
			{
				cb.Enabled = false;
			}
			else
			{
				foreach (CheckBox box in c)
				{
					box.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Generated initializer, do not touch.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementNavigationPanel));
			this.splitContainerFull = new System.Windows.Forms.SplitContainer();
			this.elementTree = new ElementTreeAdv();
			this.splitContainerLower = new System.Windows.Forms.SplitContainer();
			this.elementImageNavigator = new ElementImageNavigator();
			this.elementOverview = new Ranorex.Controls.ElementOverview();
			this.checkBoxShowImageNav = new System.Windows.Forms.CheckBox();
			this.checkBoxShowOverview = new System.Windows.Forms.CheckBox();
			this.checkBoxShowTree = new System.Windows.Forms.CheckBox();
			this.checkBoxesPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerFull)).BeginInit();
			this.splitContainerFull.Panel1.SuspendLayout();
			this.splitContainerFull.Panel2.SuspendLayout();
			this.splitContainerFull.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerLower)).BeginInit();
			this.splitContainerLower.Panel1.SuspendLayout();
			this.splitContainerLower.Panel2.SuspendLayout();
			this.splitContainerLower.SuspendLayout();
			this.checkBoxesPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerFull
			// 
			resources.ApplyResources(this.splitContainerFull, "splitContainerFull");
			this.splitContainerFull.Name = "splitContainerFull";
			// 
			// splitContainerFull.Panel1
			// 
			this.splitContainerFull.Panel1.Controls.Add(this.elementTree);
			// 
			// splitContainerFull.Panel2
			// 
			this.splitContainerFull.Panel2.Controls.Add(this.splitContainerLower);
			// 
			// elementTree
			// 
			this.elementTree.ContextMenuEnabled = true;
			resources.ApplyResources(this.elementTree, "elementTree");
			this.elementTree.IsHighlightingActive = false;
			this.elementTree.Name = "elementTree";
			this.elementTree.ShowSendToRepository = true;
			this.elementTree.ShowToolbar = true;
			// 
			// splitContainerLower
			// 
			resources.ApplyResources(this.splitContainerLower, "splitContainerLower");
			this.splitContainerLower.Name = "splitContainerLower";
			// 
			// splitContainerLower.Panel1
			// 
			this.splitContainerLower.Panel1.Controls.Add(this.elementImageNavigator);
			// 
			// splitContainerLower.Panel2
			// 
			this.splitContainerLower.Panel2.Controls.Add(this.elementOverview);
			// 
			// elementImageNavigator
			// 
			this.elementImageNavigator.BackColor = System.Drawing.Color.White;
			this.elementImageNavigator.CurrentRoot = null;
			resources.ApplyResources(this.elementImageNavigator, "elementImageNavigator");
			this.elementImageNavigator.ForeColor = System.Drawing.Color.LightGray;
			this.elementImageNavigator.Name = "elementImageNavigator";
			this.elementImageNavigator.MouseEnter += new System.EventHandler(this.elementImageNavigator_MouseEnter);
			// 
			// elementOverview
			// 
			this.elementOverview.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.elementOverview, "elementOverview");
			this.elementOverview.ForeColor = System.Drawing.Color.LightGray;
			this.elementOverview.Name = "elementOverview";
			this.elementOverview.ShowScrollBars = true;
			// 
			// checkBoxShowImageNav
			// 
			resources.ApplyResources(this.checkBoxShowImageNav, "checkBoxShowImageNav");
			this.checkBoxShowImageNav.Checked = true;
			this.checkBoxShowImageNav.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxShowImageNav.Name = "checkBoxShowImageNav";
			this.checkBoxShowImageNav.UseVisualStyleBackColor = true;
			this.checkBoxShowImageNav.CheckedChanged += new System.EventHandler(this.checkBoxShowImageNav_CheckedChanged);
			// 
			// checkBoxShowOverview
			// 
			resources.ApplyResources(this.checkBoxShowOverview, "checkBoxShowOverview");
			this.checkBoxShowOverview.Checked = true;
			this.checkBoxShowOverview.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxShowOverview.Name = "checkBoxShowOverview";
			this.checkBoxShowOverview.UseVisualStyleBackColor = true;
			this.checkBoxShowOverview.CheckedChanged += new System.EventHandler(this.checkBoxShowOverview_CheckedChanged);
			// 
			// checkBoxShowTree
			// 
			resources.ApplyResources(this.checkBoxShowTree, "checkBoxShowTree");
			this.checkBoxShowTree.Checked = true;
			this.checkBoxShowTree.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxShowTree.Name = "checkBoxShowTree";
			this.checkBoxShowTree.UseVisualStyleBackColor = true;
			this.checkBoxShowTree.CheckedChanged += new System.EventHandler(this.checkBoxShowTree_CheckedChanged);
			// 
			// checkBoxesPanel
			// 
			this.checkBoxesPanel.Controls.Add(this.checkBoxShowTree);
			this.checkBoxesPanel.Controls.Add(this.checkBoxShowImageNav);
			this.checkBoxesPanel.Controls.Add(this.checkBoxShowOverview);
			resources.ApplyResources(this.checkBoxesPanel, "checkBoxesPanel");
			this.checkBoxesPanel.Name = "checkBoxesPanel";
			// 
			// ElementNavigationPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainerFull);
			this.Controls.Add(this.checkBoxesPanel);
			this.Name = "ElementNavigationPanel";
			this.splitContainerFull.Panel1.ResumeLayout(false);
			this.splitContainerFull.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerFull)).EndInit();
			this.splitContainerFull.ResumeLayout(false);
			this.splitContainerLower.Panel1.ResumeLayout(false);
			this.splitContainerLower.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerLower)).EndInit();
			this.splitContainerLower.ResumeLayout(false);
			this.checkBoxesPanel.ResumeLayout(false);
			this.checkBoxesPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
