namespace Ranorex.Controls
{
    /// <summary>
    /// Abstract base class providing tree views capabilities to preserve the <b>expand/collapse</b> state of tree nodes.
    /// </summary>
    public abstract class ExpandMementoTreeView : Aga.Controls.Tree.TreeViewAdv
    {
	    /// <summary>
        /// Initializes a new instance of the <see cref="Ranorex.Controls.ExpandMementoTreeView"/>.
        /// </summary>
        public ExpandMementoTreeView()
        {
            Expanding += this.ExpandMementoTreeView_Expanding;
            Collapsing += this.ExpandMementoTreeView_Collapsing;
        }
    
	    /// <value>
        /// Gets the collection of reference Id strings of expanded nodes.<br></br>
        /// The internal collection used keeps a unique set and ignores case.
        /// </value>
        public System.Collections.Generic.ICollection<Ranorex.Core.CaseInsensitiveString> NodeExpandList
        {
            get { return this.expandedNodes; }
        }

	    /// <summary>
        /// Adds a node with the specified Id to the internal expanded nodes collection.
        /// </summary>
        /// <param name="id">A case-insensitive ID string of a node.</param>
        public void AddToExpandList(Ranorex.Core.CaseInsensitiveString id)
        {
            if (id != null)
            {
                this.expandedNodes.Add(id);
            }
        }

	    /// <summary>
        /// Removes the specified Id from the internal expanded nodes collection.
        /// </summary>
        /// <param name="id">A case-insensitive ID string of a node.</param>
        public void RemoveFromExpandList(Ranorex.Core.CaseInsensitiveString id)
        {
            if (id != null)
            {
                this.expandedNodes.Remove(id);
            }
        }

	    /// <summary>
        /// Clears the internal expanded nodes collection.
        /// </summary>
        public virtual void ClearExpandList()
        {
            this.expandedNodes.Clear();
        }

	    /// <summary>
        /// Returns a new collection of vanilla ID strings of expanded nodes.
        /// </summary>
        /// <returns>A new <see cref="System.Collections.Generic.ICollection"/> of <see cref="string"/></returns>
        public virtual System.Collections.Generic.ICollection<string> GetNodeExpandListIds()
        {
            return TestSuiteUtil.ConvertStringList(this.NodeExpandList);
        }

	    /// <summary>
        /// Sets the internal nodes expanded list using an <paramref name="expandIdList">list of ID strings</paramref>.<br></br>
        /// Subsequently, e.g. after loading tree nodes, this will refresh the expand states of nodes accordingly.
        /// </summary>
        /// <param name="expandIdList">
        /// A <see cref="System.Collections.Generic.IList">list</see> of <see cref="string">ID strings</see> corresponding to the tree nodes to be expanded.
        /// </param>
        /// <returns>Returns true if the list contained any elements, otherwise false.</returns>
        public virtual bool SetNodeExpandList(System.Collections.Generic.IList<string> expandIdList)
        {
            this.ClearExpandList();

            foreach (string id in expandIdList)
            {
                Ranorex.Core.CaseInsensitiveString cid = new Ranorex.Core.CaseInsensitiveString(id);
                this.AddToExpandList(cid);
            }

            if (this.NodeExpandList.Count > 0)
            {
                this.RefreshMementoStates();
                return true;
            }

            return false;
        }

	    /// <summary>
        /// Refreshes the respective <see cref="Aga.Controls.Tree.TreeNodeAdv.IsExpanded">expand states</see> of nodes according to the internal "expanded nodes collection".<br></br>
        /// Abstract method, must be implemented by subclasses.
        /// </summary>
        public abstract void RefreshMementoStates();

	    /// <summary>
        /// Called when a node has been expanded. Adds the respective node ID to the containing <see cref="NodeExpandList">expanded nodes collection</see>.
        /// </summary>
        protected virtual void AddNodeToExpandList(Aga.Controls.Tree.TreeNodeAdv node)
        {
            //template method
        }

	    /// <summary>
        /// Called when a node has been collapsed. Removes the respective node ID from the containing <see cref="NodeExpandList">expanded nodes collection</see>.
        /// </summary>
        protected virtual void RemoveNodeFromExpandList(Aga.Controls.Tree.TreeNodeAdv node)
        {
            //template method
        }

	    private void ExpandMementoTreeView_Expanding(object sender, Aga.Controls.Tree.TreeViewAdvEventArgs e)
        {
            this.AddNodeToExpandList(e.Node);
        }

        private void ExpandMementoTreeView_Collapsing(object sender, Aga.Controls.Tree.TreeViewAdvEventArgs e)
        {
            this.RemoveNodeFromExpandList(e.Node);
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

	    /// <summary>
		/// Raw <see cref="ICollection{CaseInsensitiveString}"/> collection of currently expanded nodes.
		/// </summary>
		protected readonly System.Collections.Generic.ICollection<Ranorex.Core.CaseInsensitiveString> expandedNodes = new System.Collections.Generic.HashSet<Ranorex.Core.CaseInsensitiveString>();
    }
}
