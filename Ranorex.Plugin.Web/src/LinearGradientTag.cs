using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Extensions SVG LINEARGRADIENT tag.
    /// </summary>
    public class LinearGradientTag : Adapter
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LinearGradientTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LinearGradientTag"/> class.
        /// </summary>
        public LinearGradientTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // This SVG gradient class derives from Adapter, not WebElement. It has no attribute
            // properties and none of the members WebElement adds.
            return new[] { "lineargradienttag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LinearGradientTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LinearGradientTag class.</returns>
        public static implicit operator LinearGradientTag(string path)
        {
            // String assignment uses FromPath, so path-based construction is defined once.
            return LinearGradientTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LinearGradientTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LinearGradientTag FromPath(string path)
        {
            // The element is looked up before the constructor runs. A throwing lookup creates no
            // LinearGradientTag.
            return new LinearGradientTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LinearGradientTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LinearGradientTag class.</returns>
        public static implicit operator LinearGradientTag(Ranorex.Core.Element element)
        {
            // Element conversion uses FromElement.
            return LinearGradientTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LinearGradientTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LinearGradientTag FromElement(Ranorex.Core.Element element)
        {
            // Each call wraps the element in a new LinearGradientTag.
            return new LinearGradientTag(element);
        }
    }
}
