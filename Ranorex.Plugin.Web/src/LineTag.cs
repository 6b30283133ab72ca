using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Extensions SVG LINE tag.
    /// </summary>
    public class LineTag : Adapter
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LineTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LineTag"/> class.
        /// </summary>
        public LineTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // This SVG shape class derives from Adapter rather than WebElement, so members
            // WebElement adds are not available on it.
            return new[] { "linetag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LineTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LineTag class.</returns>
        public static implicit operator LineTag(string path)
        {
            // Path strings convert only through FromPath.
            return LineTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LineTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LineTag FromPath(string path)
        {
            // Lookup runs before construction. No LineTag exists if it throws.
            return new LineTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LineTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LineTag class.</returns>
        public static implicit operator LineTag(Ranorex.Core.Element element)
        {
            // Element conversion routes through FromElement.
            return LineTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LineTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LineTag FromElement(Ranorex.Core.Element element)
        {
            // A separate LineTag is created on every call.
            return new LineTag(element);
        }
    }
}
