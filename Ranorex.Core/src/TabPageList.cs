using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>TabPageList</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class TabPageList : Ranorex.Adapter {
        #region Tabs
        /// <summary>
        /// Returns all child elements that have the role TabPage
        /// </summary>
        public IList<Ranorex.TabPage> Tabs
        {
            get
            {
                return FindChildren<Ranorex.TabPage>();
            }
        }
        #endregion

        #region this[string tabPageTitle]
        /// <summary>
        /// Allows direct access to a child element whose <i>DefaultLabel</i> property
        /// matches the specified <paramref name="tabPageTitle"/>. Child elements will
        /// be searched on every access.
        /// </summary>
        /// <param name="tabPageTitle">Default label of the wanted child item.</param>
        /// <returns>
        /// The child tab page whose <i>DefaultLabel</i> has the value
        /// <paramref name="tabPageTitle"/>.
        /// </returns>
        public Ranorex.TabPage this[string tabPageTitle] {
            get {
                return FindChildByDefaultLabel<Ranorex.TabPage>(tabPageTitle);
            }
        }
        #endregion

        /// <exclude />
        protected TabPageList()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>TabPageList</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public TabPageList(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// TabPageList role. 
        /// </summary>
        /// <value>
        /// TabPageList role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "tabpagelist" }; }
        }

        /// <summary>
        /// Create a <c>TabPageList</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.TabPageList(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>TabPageList</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>TabPageList</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.TabPageList FromPath(string path)
        {
            return new Ranorex.TabPageList(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>TabPageList</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.TabPageList(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>TabPageList</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>TabPageList</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.TabPageList FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.TabPageList(element);
        }
    }
}
#pragma warning restore
