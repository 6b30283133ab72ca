using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>StatusBar</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class StatusBar : Ranorex.Adapter {
        /// <exclude />
        protected StatusBar()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>StatusBar</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public StatusBar(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// StatusBar role. 
        /// </summary>
        /// <value>
        /// StatusBar role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "statusbar" }; }
        }

        /// <summary>
        /// Create a <c>StatusBar</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.StatusBar(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>StatusBar</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>StatusBar</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.StatusBar FromPath(string path)
        {
            return new Ranorex.StatusBar(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>StatusBar</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.StatusBar(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>StatusBar</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>StatusBar</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.StatusBar FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.StatusBar(element);
        }
    }
}
#pragma warning restore
