using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Link</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Link : Ranorex.Adapter {
        /// <exclude />
        protected Link()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Link</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Link(Ranorex.Core.Element element)
            : base(element) {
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

        /// <summary>
        /// This property gets the attribute value 'Url' associated with this element.
        /// </summary>
        /// <value></value>
        public virtual string Url {
            get {
                return GetAttributeValue<string>("url");
            }
        }

        /// <summary>
        /// Invokes the action 'Open' on this element.
        /// </summary>
        public virtual void Open() {
            Element.InvokeAction("open");
        }

        /// <summary>
        /// Link role. 
        /// </summary>
        /// <value>
        /// Link role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "link" }; }
        }

        /// <summary>
        /// Create a <c>Link</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Link(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Link</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Link</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Link FromPath(string path)
        {
            return new Ranorex.Link(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Link</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Link(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Link</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Link</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Link FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Link(element);
        }
    }
}
#pragma warning restore
