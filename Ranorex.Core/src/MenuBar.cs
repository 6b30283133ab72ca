using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>MenuBar</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class MenuBar : Ranorex.Adapter {
        #region Items
        /// <summary>
        /// Returns all child elements that have the role MenuItem
        /// </summary>
        public IList<Ranorex.MenuItem> Items
        {
            get
            {
                return FindChildren<Ranorex.MenuItem>();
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
        public Ranorex.MenuItem this[string itemLabel] {
            get {
                return FindDescendantByDefaultLabel<Ranorex.MenuItem>(itemLabel);
            }
        }
        #endregion

        /// <exclude />
        protected MenuBar()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MenuBar</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public MenuBar(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// MenuBar role. 
        /// </summary>
        /// <value>
        /// MenuBar role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "menubar" }; }
        }

        /// <summary>
        /// Create a <c>MenuBar</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.MenuBar(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>MenuBar</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>MenuBar</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.MenuBar FromPath(string path)
        {
            return new Ranorex.MenuBar(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>MenuBar</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.MenuBar(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>MenuBar</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>MenuBar</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.MenuBar FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.MenuBar(element);
        }
    }
}
#pragma warning restore
