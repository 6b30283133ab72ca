using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HKERN HTML Extensions SVG.
    /// </summary>
    public class HkernTag : Adapter
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected HkernTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.HkernTag"/> class.
        /// </summary>
        public HkernTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // This class derives from Adapter, not WebElement, unlike the HTML tag classes here.
            // It offers no attribute properties and none of the members WebElement adds.
            return new[] { "hkerntag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the HkernTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of HkernTag class.</returns>
        public static implicit operator HkernTag(string path)
        {
            // Path strings become instances only through FromPath, so changes there cover this
            // conversion too.
            return HkernTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the HkernTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static HkernTag FromPath(string path)
        {
            // The element is resolved from the path before wrapping. A failed lookup produces no
            // HkernTag.
            return new HkernTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a HkernTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of HkernTag class.</returns>
        public static implicit operator HkernTag(Ranorex.Core.Element element)
        {
            // Element conversion routes through FromElement to keep one construction path.
            return HkernTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a HkernTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static HkernTag FromElement(Ranorex.Core.Element element)
        {
            // A new wrapper is allocated per call. Two wrappers of one element are different
            // objects.
            return new HkernTag(element);
        }
    }
}
