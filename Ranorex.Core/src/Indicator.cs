using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Indicator</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Indicator : Ranorex.Adapter {
        /// <exclude />
        protected Indicator()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Indicator</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Indicator(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// Indicator role. 
        /// </summary>
        /// <value>
        /// Indicator role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "indicator" }; }
        }

        /// <summary>
        /// Create a <c>Indicator</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Indicator(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Indicator</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Indicator</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Indicator FromPath(string path)
        {
            return new Ranorex.Indicator(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Indicator</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Indicator(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Indicator</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Indicator</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Indicator FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Indicator(element);
        }
    }
}
#pragma warning restore
