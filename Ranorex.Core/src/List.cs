using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>List</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class List : Ranorex.Adapter {
        #region Items
        /// <summary>
        /// Returns all descendant elements that have the role ListItem
        /// </summary>
        public IList<Ranorex.ListItem> Items
        {
            get
            {
                return FindDescendants<Ranorex.ListItem>();
            }
        }
        #endregion

        #region SelectedItems
        /// <summary>
        /// Returns all descendant elements whose property Selected=True
        /// </summary>
        public IList<Ranorex.ListItem> SelectedItems
        {
            get
            {
                return Find<Ranorex.ListItem>(Core.RxPath.Parse("./descendant::listitem[@selected='True']"));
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
        public Ranorex.ListItem this[string itemLabel] {
            get {
                return FindDescendantByDefaultLabel<Ranorex.ListItem>(itemLabel);
            }
        }
        #endregion

        /// <exclude />
        protected List()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>List</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public List(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// This property contains the selected item index in the list. In order to dispose the item selection the value -1 must be assigned to this property.
        /// </summary>
        /// <value></value>
        public virtual int SelectedItemIndex {
            get {
                return GetAttributeValue<int>("selecteditemindex");
            }
            set {
                Element.SetAttributeValue("selecteditemindex", value);
            }
        }

        /// <summary>
        /// This property contains the text of the last selected item. In order to dispose the item selection the value 'string.Empty' must be assigned to this property.
        /// </summary>
        /// <value></value>
        public virtual string SelectedItemText {
            get {
                return GetAttributeValue<string>("selecteditemtext");
            }
            set {
                Element.SetAttributeValue("selecteditemtext", value);
            }
        }

        /// <summary>
        /// List role. 
        /// </summary>
        /// <value>
        /// List role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "list" }; }
        }

        /// <summary>
        /// Create a <c>List</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.List(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>List</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>List</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.List FromPath(string path)
        {
            return new Ranorex.List(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>List</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.List(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>List</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>List</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.List FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.List(element);
        }
    }
}
#pragma warning restore
