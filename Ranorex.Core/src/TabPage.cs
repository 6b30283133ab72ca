using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>TabPage</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class TabPage : Ranorex.Adapter {
        /// <exclude />
        protected TabPage()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>TabPage</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public TabPage(Ranorex.Core.Element element)
            : base(element) {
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
        /// This property gets the attribute value 'Index' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual int Index {
            get {
                return GetAttributeValue<int>("index");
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
        }

        /// <summary>
        /// This property gets the attribute value 'Title' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string Title {
            get {
                return GetAttributeValue<string>("title");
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
        /// TabPage role. 
        /// </summary>
        /// <value>
        /// TabPage role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "tabpage" }; }
        }

        /// <summary>
        /// Create a <c>TabPage</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.TabPage(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>TabPage</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>TabPage</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.TabPage FromPath(string path)
        {
            return new Ranorex.TabPage(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>TabPage</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.TabPage(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>TabPage</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>TabPage</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.TabPage FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.TabPage(element);
        }
    }
}
#pragma warning restore
