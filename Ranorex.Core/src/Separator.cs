using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Separator</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Separator : Ranorex.Adapter {
        /// <exclude />
        protected Separator()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Separator</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Separator(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// Separator role. 
        /// </summary>
        /// <value>
        /// Separator role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "separator" }; }
        }

        /// <summary>
        /// Create a <c>Separator</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Separator(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Separator</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Separator</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Separator FromPath(string path)
        {
            return new Ranorex.Separator(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Separator</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Separator(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Separator</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Separator</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Separator FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Separator(element);
        }
    }
}
#pragma warning restore
