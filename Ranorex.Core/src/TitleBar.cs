using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>TitleBar</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class TitleBar : Ranorex.Adapter {
        /// <exclude />
        protected TitleBar()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>TitleBar</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public TitleBar(Ranorex.Core.Element element)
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
        /// TitleBar role. 
        /// </summary>
        /// <value>
        /// TitleBar role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "titlebar" }; }
        }

        /// <summary>
        /// Create a <c>TitleBar</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.TitleBar(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>TitleBar</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>TitleBar</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.TitleBar FromPath(string path)
        {
            return new Ranorex.TitleBar(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>TitleBar</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.TitleBar(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>TitleBar</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>TitleBar</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.TitleBar FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.TitleBar(element);
        }
    }
}
#pragma warning restore
