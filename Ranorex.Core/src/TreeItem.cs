using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>TreeItem</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class TreeItem : Ranorex.Adapter {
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

        #region Expand()
        /// <summary>
        /// Expands the item.
        /// </summary>
        public void Expand()
        {
            Expanded = true;
        }
        #endregion

        #region ExpandAll
        /// <summary>
        /// Expands the item and all descendant items.
        /// </summary>
        public void ExpandAll()
        {
            Expand();
            foreach (Ranorex.TreeItem childItem in this.Items)
            {
                childItem.ExpandAll();
            }
        }
        #endregion

        #region Collapse()
        /// <summary>
        /// Collapses the item.
        /// </summary>
        public void Collapse()
        {
            Expanded = false;
        }
        #endregion

        #region CollapseAll
        /// <summary>
        /// Collapses the item and all descendant items.
        /// </summary>
        public void CollapseAll()
        {
            Collapse();
            foreach (Ranorex.TreeItem childItem in this.Items)
            {
                childItem.CollapseAll();
            }
        }
        #endregion

        /// <exclude />
        protected TreeItem()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>TreeItem</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public TreeItem(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property gets the attribute value 'Checked' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual bool Checked {
            get {
                return GetAttributeValue<bool>("checked");
            }
            set {
                Element.SetAttributeValue("checked", value);
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Expanded' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual bool Expanded {
            get {
                return GetAttributeValue<bool>("expanded");
            }
            set {
                Element.SetAttributeValue("expanded", value);
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Image' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual System.Drawing.Image Image {
            get {
                return GetAttributeValue<System.Drawing.Image>("image");
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Selected' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual bool Selected {
            get {
                return GetAttributeValue<bool>("selected");
            }
            set {
                Element.SetAttributeValue("selected", value);
            }
        }

        /// <summary>
        /// This property gets the attribute value 'Text' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string Text {
            get {
                return GetAttributeValue<string>("text");
            }
        }

        #region Select()
        /// <summary>
        /// Invokes the action 'Select' on this element.
        /// </summary>
        public virtual void Select() {
            Element.InvokeAction("select");
        }
        #endregion

        /// <summary>
        /// TreeItem role. 
        /// </summary>
        /// <value>
        /// TreeItem role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "treeitem" }; }
        }

        /// <summary>
        /// Create a <c>TreeItem</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.TreeItem(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>TreeItem</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>TreeItem</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.TreeItem FromPath(string path)
        {
            return new Ranorex.TreeItem(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>TreeItem</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.TreeItem(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>TreeItem</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>TreeItem</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.TreeItem FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.TreeItem(element);
        }
    }
}
#pragma warning restore
