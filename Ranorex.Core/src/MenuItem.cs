using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>MenuItem</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class MenuItem : Ranorex.Adapter {
        /// <exclude />
        protected MenuItem()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>MenuItem</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public MenuItem(Ranorex.Core.Element element)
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
        /// This property gets the attribute value 'Image' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual System.Drawing.Image Image {
            get {
                return GetAttributeValue<System.Drawing.Image>("image");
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
        /// MenuItem role. 
        /// </summary>
        /// <value>
        /// MenuItem role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "menuitem" }; }
        }

        /// <summary>
        /// Create a <c>MenuItem</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.MenuItem(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>MenuItem</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>MenuItem</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.MenuItem FromPath(string path)
        {
            return new Ranorex.MenuItem(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>MenuItem</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.MenuItem(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>MenuItem</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>MenuItem</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.MenuItem FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.MenuItem(element);
        }
    }
}
#pragma warning restore
