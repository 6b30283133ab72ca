using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Extensions SVG IMAGE tag.
    /// </summary>
    public class ImageTag : Adapter
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected ImageTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.ImageTag"/> class.
        /// </summary>
        public ImageTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // This class derives from Adapter, not WebElement, like the other SVG shapes here. It
            // exposes no attributes and none of the members WebElement adds.
            return new[] { "imagetag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the ImageTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of ImageTag class.</returns>
        public static implicit operator ImageTag(string path)
        {
            // Path strings convert only through FromPath, which owns path-based construction.
            return ImageTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the ImageTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static ImageTag FromPath(string path)
        {
            // The path is resolved before wrapping. A failed lookup creates no ImageTag.
            return new ImageTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a ImageTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of ImageTag class.</returns>
        public static implicit operator ImageTag(Ranorex.Core.Element element)
        {
            // Element conversion goes through FromElement.
            return ImageTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a ImageTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static ImageTag FromElement(Ranorex.Core.Element element)
        {
            // Every call allocates a new ImageTag, so two wrappers of one element are distinct
            // objects.
            return new ImageTag(element);
        }
    }
}
