using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Tree</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Tree : Ranorex.Adapter {
        #region Items
        /// <summary>
        /// Returns all child elements that have the role TreeItem
        /// </summary>
        public IList<Ranorex.TreeItem> Items
        {
            get
            {
                return FindChildren<Ranorex.TreeItem>();
            }
        }
        #endregion

        #region SelectedItems
        /// <summary>
        /// Returns all child elements whose property Selected=True
        /// </summary>
        public IList<Ranorex.TreeItem> SelectedItems
        {
            get
            {
                return Find<Ranorex.TreeItem>(Core.RxPath.Parse("./treeitem[@selected='True']"));
            }
        }
        #endregion

        #region DescendantItems
        /// <summary>
        /// Returns all descendant elements that have the role TreeItem
        /// </summary>
        public IList<Ranorex.TreeItem> DescendantItems
        {
            get
            {
                return FindDescendants<Ranorex.TreeItem>();
            }
        }
        #endregion

        #region SelectedDescendantItems
        /// <summary>
        /// Returns all descendant elements whose property Selected=True
        /// </summary>
        public IList<Ranorex.TreeItem> SelectedDescendantItems
        {
            get
            {
                return Find<Ranorex.TreeItem>(Core.RxPath.Parse("./descendant::treeitem[@selected='True']"));
            }
        }
        #endregion

        #region this[string itemLabel]
        /// <summary>
        /// Allows direct access to a descendant element whose <i>DefaultLabel</i> property
        /// matches the specified <paramref name="itemLabel"/>. Descendant elements will
        /// be searched on every access.
        /// </summary>
        /// <param name="itemLabel">Default label of the wanted child item.</param>
        /// <returns>
        /// The descendant item whose <i>DefaultLabel</i> has the value
        /// <paramref name="itemLabel"/>.
        /// </returns>
        public Ranorex.TreeItem this[string itemLabel] {
            get {
                return FindDescendantByDefaultLabel<Ranorex.TreeItem>(itemLabel);
            }
        }
        #endregion

        #region ExpandAll
        /// <summary>
        /// Expands all items.
        /// </summary>
        public void ExpandAll()
        {
            foreach (Ranorex.TreeItem childItem in this.Items)
            {
                childItem.ExpandAll();
            }
        }
        #endregion

        #region CollapseAll
        /// <summary>
        /// Collapses all items.
        /// </summary>
        public void CollapseAll()
        {
            foreach (Ranorex.TreeItem childItem in this.Items)
            {
                childItem.CollapseAll();
            }
        }
        #endregion

        /// <exclude />
        protected Tree()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Tree</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Tree(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// Tree role. 
        /// </summary>
        /// <value>
        /// Tree role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "tree" }; }
        }

        /// <summary>
        /// Create a <c>Tree</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Tree(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Tree</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Tree</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Tree FromPath(string path)
        {
            return new Ranorex.Tree(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Tree</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Tree(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Tree</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Tree</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Tree FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Tree(element);
        }
    }
}
#pragma warning restore
