using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>ToolTip</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class ToolTip : Ranorex.Adapter {
        #region Current
        /// <summary>
        /// Gets the tool tip found at the path <c>/tooltip</c>.
        /// </summary>
        /// <value>
        /// An instance of the <c>ToolTip</c> adapter.
        /// </value>
        public static Ranorex.ToolTip Current {
            get {
                return FromPath("/tooltip");
            }
        }
        #endregion

        /// <exclude />
        protected ToolTip()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>ToolTip</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public ToolTip(Ranorex.Core.Element element)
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
        /// ToolTip role. 
        /// </summary>
        /// <value>
        /// ToolTip role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "tooltip" }; }
        }

        /// <summary>
        /// Create a <c>ToolTip</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.ToolTip(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>ToolTip</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>ToolTip</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.ToolTip FromPath(string path)
        {
            return new Ranorex.ToolTip(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>ToolTip</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.ToolTip(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>ToolTip</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>ToolTip</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.ToolTip FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.ToolTip(element);
        }
    }
}
#pragma warning restore
