using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

#pragma warning disable 0109 // the new keyword is not required warning
namespace Ranorex {
    /// <summary>
    /// Adapter for roles that are at least a <c>Picture</c>.
    /// </summary>
    /// <exclude />
    /// <remarks>
    /// This file will not be overwritten when generating code.
    /// </remarks>
    public class Picture : Ranorex.Adapter {
        /// <exclude />
        protected Picture()
            : base() {
        }

        /// <summary>
        /// Converts an <see cref="Ranorex.Core.Element"/> to a <c>Picture</c> adapter.
        /// </summary>
        /// <param name="element">Element to be converted.</param>
        /// <exclude />
        public Picture(Ranorex.Core.Element element)
            : base(element) {
        }

        /// <summary>
        /// Picture role. 
        /// </summary>
        /// <value>
        /// Picture role.
        /// </value>
        protected override string[] RequiredCapabilities {
            get { return new string[] { "picture" }; }
        }

        /// <summary>
        /// Create a <c>Picture</c> adapter from the given path.
        /// </summary>
        /// <exclude />
        public static implicit operator Ranorex.Picture(string path)
        {
            return FromPath(path);
        }

        /// <summary>
        /// Creates an instance of the <c>Picture</c> adapter from element found at the given path.
        /// </summary>
        /// <param name="path">Repository path of the element to be created.</param>
        /// <returns>
        /// An instance of the <c>Picture</c> adapter with resolved element found at the given path.
        /// </returns>
        public static new Ranorex.Picture FromPath(string path)
        {
            return new Ranorex.Picture(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Create an <c>Picture</c> adapter from the given element.
        /// </summary>
        /// <param name="element"><see cref="Ranorex.Core.Element"/> element.</param>
        /// <exclude />
        public static implicit operator Ranorex.Picture(Ranorex.Core.Element element)
        {
            return FromElement(element);
        }

        /// <summary>
        /// Creates an instance of the <c>Picture</c> adapter from given <see cref="Ranorex.Core.Element"/> element.
        /// </summary>
        /// <param name="element">The <see cref="Ranorex.Core.Element"/>.</param>
        /// <returns>
        /// An instance of the <c>Picture</c> adapter with resolved element.
        /// </returns>
        public static new Ranorex.Picture FromElement(Ranorex.Core.Element element)
        {
            return new Ranorex.Picture(element);
        }
    }
}
#pragma warning restore
