using System;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>ListItem</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class ListItem : Ranorex.Adapter {
        /// <exclude />
        protected ListItem()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>ListItem</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public ListItem(Ranorex.Core.Element element)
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
        /// ListItem role. 
        /// </summary>
        /// <value>
        /// ListItem role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "listitem" }; }
        }

        /// <summary>
        /// Create a <c>ListItem</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.ListItem(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>ListItem</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>ListItem</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.ListItem FromPath(string path)
        {
            return new Ranorex.ListItem(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>ListItem</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.ListItem(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>ListItem</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>ListItem</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.ListItem FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.ListItem(element);
        }
    }
}
#pragma warning restore
