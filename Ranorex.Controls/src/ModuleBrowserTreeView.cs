using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using System;
using System.Collections.Generic;

namespace Ranorex.Controls
{
    /// <summary>
    /// Tree view for browsing modules that preserves the expand/collapse state of its nodes, including extern module nodes.
    /// </summary>
    public class ModuleBrowserTreeView : ExpandMementoTreeView
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Occurs when the left mouse button is double clicked.
        /// </summary>
        public event System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs> LeftButtonDoubleClick;
    
	    /// <summary>
        /// Initializes a new instance of the <see cref="Ranorex.Controls.ModuleBrowserTreeView"/>.
        /// </summary>
        public ModuleBrowserTreeView()
        {
            this.InitializeComponent();
        }

	    /// <value>
        /// Gets the list of "extern modules" that are visible in this module browser and are currently expanded.
        /// The internal collection used keeps a unique set and ignores case.
        /// </value>
        public System.Collections.Generic.ICollection<Ranorex.Core.CaseInsensitiveString> ExternModuleExpandList
        {
            get
            {
                return this.externModuleExpandList;
            }
        }

	    /// <summary>
        /// Refreshes the respective <see cref="Aga.Controls.Tree.TreeNodeAdv.IsExpanded">expand states</see> of nodes according to the internal "expanded nodes collection" and the "extern module expanded collection".
        /// </summary>
        public override void RefreshMementoStates()
        {
            try
            {
                this.BeginUpdate();

                foreach (Aga.Controls.Tree.TreeNodeAdv node in this.AllNodes)
                {
                    ModuleBrowserNode MBNode = (ModuleBrowserNode)node.Tag;
                    if (MBNode.IsExternRefNode && MBNode.Text != null && this.externModuleExpandList.Contains(MBNode.Text) ||
                        MBNode.RefId != null && this.expandedNodes.Contains(MBNode.RefId))
                    {
                        if (!node.IsExpanded)
                        {
                            node.Expand(true);
                        }
                    }
                    else if (node.IsExpanded)
                    {
                        node.Collapse(true);
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

	    protected readonly System.Collections.Generic.ICollection<Ranorex.Core.CaseInsensitiveString> externModuleExpandList = new System.Collections.Generic.HashSet<Ranorex.Core.CaseInsensitiveString>();

        /// <summary>
        /// Called when a node has been collapsed. Removes the respective node ID from the containing <see cref="ExpandMementoTreeView.NodeExpandList">expanded nodes collection</see>.
        /// </summary>
        protected override void RemoveNodeFromExpandList(Aga.Controls.Tree.TreeNodeAdv node)
        {
            var treeNode = (ModuleBrowserNode)node.Tag;
            if (treeNode != null)
            {
                if (treeNode.IsExternRefNode && treeNode.Text != null && this.externModuleExpandList.Contains(treeNode.Text))
                {
                    this.externModuleExpandList.Remove(treeNode.Text);
                }
                else if (treeNode.RefId != null)
                {
                    this.RemoveFromExpandList(treeNode.RefId);
                }
            }
        }

	    /// <summary>
        /// Called when a node has been expanded. Adds the respective node ID to the containing <see cref="ExpandMementoTreeView.NodeExpandList">expanded nodes collection</see>.
        /// </summary>
        protected override void AddNodeToExpandList(Aga.Controls.Tree.TreeNodeAdv node)
        {
            var treeNode = (ModuleBrowserNode)node.Tag;
            if (treeNode != null)
            {
                if (treeNode.IsExternRefNode && treeNode.Text != null && !this.externModuleExpandList.Contains(treeNode.Text))
                {
                    this.externModuleExpandList.Add(treeNode.Text);
                }
                else if (treeNode.RefId != null)
                {
                    this.AddToExpandList(treeNode.RefId);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="MouseDoubleClick"/> <see cref="EventHandler">event</see>.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.OnLeftButtonDoubleClick(this.SelectedNode);
            }
        }

        /// <summary>
        /// Raises the <see cref="LeftButtonDoubleClick"/> <see cref="EventHandler">event</see>.
        /// </summary>
        /// <param name="node">The <see cref="Aga.Controls.Tree.TreeNodeAdv">node</see> to fire with.</param>
        protected void OnLeftButtonDoubleClick(Aga.Controls.Tree.TreeNodeAdv node)
        {
            if (this.LeftButtonDoubleClick != null)
            {
                this.LeftButtonDoubleClick.Invoke(this, new Aga.Controls.Tree.TreeViewAdvEventArgs(node));
            }
        }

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

        void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // TreeView
            //
            this.ResumeLayout(false);
        }
    }
}
