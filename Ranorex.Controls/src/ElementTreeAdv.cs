using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Core;

namespace Ranorex.Controls
{
	/// <summary>
	/// The element tree: the elements below a root element (the engine's root by default) in a
	/// <see cref="TreeViewAdv"/> over an <see cref="ElementTreeModel"/>, children read on demand.
	/// Selecting a node makes its element the current one and raises <see cref="InternalStatusChanged"/>.
	/// </summary>
	public class ElementTreeAdv : UserControl, IRxControl
	{
		private Element currentRoot;
		private Element currentElement;
		private ElementTreeModel treeModel;
		private bool updatingSelection;

		private TreeViewAdv treeView;
		private NodeIcon nodeIcon;
		private NodeTextBox nodeText;
		private ToolStrip toolStrip;
		private ToolStripButton toolStripButtonRefresh;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem refreshToolStripMenuItem;
		private ToolStripMenuItem expandAllToolStripMenuItem;
		private ToolStripMenuItem addToRepositoryToolStripMenuItem;
		private ToolStripMenuItem addToRepositoryInclSubNodesToolStripMenuItem;
		private ToolStripMenuItem addFilterLeafItemsToolStripMenuItem;

		/// <summary>
		/// Raised when the current element or root changes; the sender is this tree.
		/// </summary>
		public event EventHandler InternalStatusChanged;

		/// <summary>
		/// Raised when the user sends the current element to the repository (context menu, shown with <see cref="ShowSendToRepository"/>
		/// where a handler is registered).
		/// </summary>
		public event EventHandler RequestRepositoryExport;

		/// <summary>
		/// Raised when the user sends the current element with the elements below it to the repository.
		/// </summary>
		public event EventHandler RequestRepositoryExportInclSubNodes;

		/// <summary>
		/// Raised when the user sends the filtered leaf elements below the current element to the repository.
		/// </summary>
		public event EventHandler RequestRepositoryExportFilterLeafItems;

		/// <summary>
		/// Creates the tree; the elements are read when a root is set or the tree is refreshed.
		/// </summary>
		public ElementTreeAdv()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The element of the selected node.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element CurrentElement
		{
			get { return currentElement; }
		}

		/// <summary>
		/// The element info (path, attributes) of the selected element, or null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ElementInfo CurrentElementInfo
		{
			get { return currentElement == null ? null : ElementInfo.Create(currentElement, false, true, "ElementTree"); }
		}

		/// <summary>
		/// The element at the top of the tree.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element CurrentRoot
		{
			get { return currentRoot; }
		}

		/// <summary>
		/// The tree view control.
		/// </summary>
		[Browsable(false)]
		public TreeViewAdv TreeView
		{
			get { return treeView; }
		}

		/// <summary>
		/// The model of the tree (null before a root is set).
		/// </summary>
		[Browsable(false)]
		public ElementTreeModel TreeModel
		{
			get { return treeModel; }
		}

		/// <summary>
		/// Whether <see cref="SetFilterList"/> restricts the tree to the given elements and their ancestors.
		/// </summary>
		[DefaultValue(false)]
		public bool UseFiltering { get; set; }

		/// <summary>
		/// The elements given to <see cref="SetFilterList"/>.
		/// </summary>
		[Browsable(false)]
		public ICollection<Element> FilterLeafList
		{
			get { return treeModel != null && treeModel.FilterList != null ? treeModel.FilterLeafList : new Element[0]; }
		}

		/// <summary>
		/// Shows the tool bar above the tree.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowToolbar
		{
			get { return toolStrip.Visible; }
			set { toolStrip.Visible = value; }
		}

		/// <summary>
		/// Offers the context menu on the tree.
		/// </summary>
		[DefaultValue(true)]
		public bool ContextMenuEnabled
		{
			get { return treeView.ContextMenuStrip != null; }
			set { treeView.ContextMenuStrip = value ? contextMenuStrip : null; }
		}

		/// <summary>
		/// Whether the tree offers sending elements to a repository.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowSendToRepository { get; set; }

		/// <summary>
		/// Whether the context menu offers only what selecting a validation element needs.
		/// </summary>
		[DefaultValue(false)]
		public bool ValidationContextMenuOnly { get; set; }

		/// <summary>
		/// Whether the selected element is highlighted on the screen.
		/// </summary>
		[DefaultValue(false)]
		public bool IsHighlightingActive { get; set; }

		/// <summary>
		/// Restricts the tree to the given elements and their ancestors when <see cref="UseFiltering"/> is set.
		/// </summary>
		public void SetFilterList(IList<Element> elements)
		{
			if (!UseFiltering)
				return;
			if (currentRoot == null)
				currentRoot = ElementEngine.Instance.RootElement;
			var model = new ElementTreeModel(currentRoot, treeModel);
			model.SetFilterList(elements);
			SetModel(model);
		}

		/// <summary>
		/// Makes the element of the sender (an <see cref="IRxControl"/>) the current one.
		/// </summary>
		public void UpdateElementData(object sender, EventArgs e)
		{
			var ic = sender as IRxControl;
			if (ic == null || ic == this)
				return;
			UpdateElementData(ic.CurrentElement);
		}

		/// <summary>
		/// Takes the root and element of the sender (an <see cref="IRxControl"/>).
		/// </summary>
		public void UpdateModuleData(object sender, EventArgs e)
		{
			var ic = sender as IRxControl;
			if (ic == null || ic == this || ic.CurrentRoot == null)
				return;
			if (ic.CurrentRoot != currentRoot)
			{
				currentRoot = ic.CurrentRoot;
				SetModel(new ElementTreeModel(currentRoot, treeModel));
			}
			UpdateElementData(ic.CurrentElement);
		}

		/// <summary>
		/// Selects the element in the tree, expanding its ancestors.
		/// </summary>
		public void UpdateElementData(Element element)
		{
			if (element == null)
				return;
			if (treeModel == null)
			{
				currentRoot = currentRoot ?? ElementEngine.Instance.RootElement;
				SetModel(new ElementTreeModel(currentRoot, null));
			}

			var ancestors = new List<Element>();
			for (var curr = element; curr != null; curr = curr.Parent)
			{
				ancestors.Insert(0, curr);
				if (curr == currentRoot)
					break;
			}

			var node = treeView.Root;
			foreach (var elem in ancestors)
			{
				node.Expand();
				TreeNodeAdv next = null;
				foreach (var child in node.Children)
				{
					var childNode = child.Tag as Node;
					if (childNode != null && Equals(childNode.Tag, elem))
					{
						next = child;
						break;
					}
				}
				if (next == null)
					break;
				node = next;
			}

			currentElement = element;
			if (node != treeView.Root)
			{
				updatingSelection = true;
				try
				{
					treeView.SelectedNode = node;
					treeView.EnsureVisible(node);
				}
				finally
				{
					updatingSelection = false;
				}
			}
			treeView.Invalidate();
		}

		/// <summary>
		/// Reads the tree again from the engine's root.
		/// </summary>
		public void UpdateCurrentHost()
		{
			currentRoot = ElementEngine.Instance.RootElement;
			RefreshTree(false);
		}

		/// <summary>
		/// Reads the tree again; with <paramref name="keepSelection"/> the current element is selected again.
		/// </summary>
		public void RefreshTree(bool keepSelection)
		{
			if (currentRoot == null)
				currentRoot = ElementEngine.Instance.RootElement;
			var selected = currentElement;
			SetModel(new ElementTreeModel(currentRoot, treeModel));
			if (keepSelection && selected != null)
				UpdateElementData(selected);
			else
				OnInternalStatusChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Shows the elements of a snapshot file; the snapshot's root becomes the tree's root.
		/// </summary>
		public ElementSnapshot LoadSnapshotFromFile(string fileName)
		{
			var snapshot = ElementSnapshot.CreateFromFile(fileName);
			currentRoot = snapshot.RootElement;
			SetModel(new ElementTreeModel(currentRoot, null));
			OnInternalStatusChanged(EventArgs.Empty);
			return snapshot;
		}

		/// <summary>
		/// Expands every node of the tree.
		/// </summary>
		public void ExpandCompleteTree()
		{
			treeView.ExpandAll();
		}

		/// <summary>
		/// Raises <see cref="InternalStatusChanged"/>.
		/// </summary>
		protected virtual void OnInternalStatusChanged(EventArgs e)
		{
			InternalStatusChanged?.Invoke(this, e);
		}

		private void SetModel(ElementTreeModel model)
		{
			treeModel = model;
			currentElement = null;
			treeView.Model = model;
		}

		private void treeView_SelectionChanged(object sender, EventArgs e)
		{
			var node = treeView.SelectedNode != null ? treeView.SelectedNode.Tag as Node : null;
			currentElement = node != null ? node.Tag as Element : null;
			if (!updatingSelection)
				OnInternalStatusChanged(EventArgs.Empty);
		}

		private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RefreshTree(true);
		}

		private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ExpandCompleteTree();
		}

		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			addToRepositoryToolStripMenuItem.Visible = ShowSendToRepository && RequestRepositoryExport != null;
			addToRepositoryInclSubNodesToolStripMenuItem.Visible = ShowSendToRepository && RequestRepositoryExportInclSubNodes != null;
			addFilterLeafItemsToolStripMenuItem.Visible = ShowSendToRepository && UseFiltering && RequestRepositoryExportFilterLeafItems != null;
			addToRepositoryToolStripMenuItem.Enabled = currentElement != null;
			addToRepositoryInclSubNodesToolStripMenuItem.Enabled = currentElement != null;
			addFilterLeafItemsToolStripMenuItem.Enabled = currentElement != null;
		}

		private void InitializeComponent()
		{
			this.treeView = new TreeViewAdv();
			this.nodeIcon = new NodeIcon();
			this.nodeText = new NodeTextBox();
			this.toolStrip = new ToolStrip();
			this.toolStripButtonRefresh = new ToolStripButton();
			this.contextMenuStrip = new ContextMenuStrip();
			this.refreshToolStripMenuItem = new ToolStripMenuItem();
			this.expandAllToolStripMenuItem = new ToolStripMenuItem();
			this.addToRepositoryToolStripMenuItem = new ToolStripMenuItem();
			this.addToRepositoryInclSubNodesToolStripMenuItem = new ToolStripMenuItem();
			this.addFilterLeafItemsToolStripMenuItem = new ToolStripMenuItem();
			this.toolStrip.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Dock = DockStyle.Fill;
			this.treeView.LoadOnDemand = true;
			this.treeView.Name = "treeView";
			this.treeView.NodeControls.Add(this.nodeIcon);
			this.treeView.NodeControls.Add(this.nodeText);
			this.treeView.ContextMenuStrip = this.contextMenuStrip;
			this.treeView.SelectionChanged += new EventHandler(this.treeView_SelectionChanged);
			// 
			// nodeIcon
			// 
			this.nodeIcon.DataPropertyName = "Image";
			// 
			// nodeText
			// 
			this.nodeText.DataPropertyName = "Text";
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.Add(this.toolStripButtonRefresh);
			this.toolStrip.Name = "toolStrip";
			// 
			// toolStripButtonRefresh
			// 
			this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
			this.toolStripButtonRefresh.Text = "Refresh";
			this.toolStripButtonRefresh.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new ToolStripItem[] { this.refreshToolStripMenuItem, this.expandAllToolStripMenuItem, this.addToRepositoryToolStripMenuItem, this.addToRepositoryInclSubNodesToolStripMenuItem, this.addFilterLeafItemsToolStripMenuItem });
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// addToRepositoryToolStripMenuItem
			// 
			this.addToRepositoryToolStripMenuItem.Name = "addToRepositoryToolStripMenuItem";
			this.addToRepositoryToolStripMenuItem.Text = "Add to repository";
			this.addToRepositoryToolStripMenuItem.Click += (s, e) => RequestRepositoryExport?.Invoke(this, EventArgs.Empty);
			// 
			// addToRepositoryInclSubNodesToolStripMenuItem
			// 
			this.addToRepositoryInclSubNodesToolStripMenuItem.Name = "addToRepositoryInclSubNodesToolStripMenuItem";
			this.addToRepositoryInclSubNodesToolStripMenuItem.Text = "Add to repository with child elements";
			this.addToRepositoryInclSubNodesToolStripMenuItem.Click += (s, e) => RequestRepositoryExportInclSubNodes?.Invoke(this, EventArgs.Empty);
			// 
			// addFilterLeafItemsToolStripMenuItem
			// 
			this.addFilterLeafItemsToolStripMenuItem.Name = "addFilterLeafItemsToolStripMenuItem";
			this.addFilterLeafItemsToolStripMenuItem.Text = "Add filtered elements to repository";
			this.addFilterLeafItemsToolStripMenuItem.Click += (s, e) => RequestRepositoryExportFilterLeafItems?.Invoke(this, EventArgs.Empty);
			// 
			// refreshToolStripMenuItem
			// 
			this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
			this.refreshToolStripMenuItem.Text = "Refresh";
			this.refreshToolStripMenuItem.Click += new EventHandler(this.refreshToolStripMenuItem_Click);
			// 
			// expandAllToolStripMenuItem
			// 
			this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
			this.expandAllToolStripMenuItem.Text = "Expand all";
			this.expandAllToolStripMenuItem.Click += new EventHandler(this.expandAllToolStripMenuItem_Click);
			// 
			// ElementTreeAdv
			// 
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolStrip);
			this.Name = "ElementTreeAdv";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
