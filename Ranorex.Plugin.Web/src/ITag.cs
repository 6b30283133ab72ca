using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 I tag.
    /// </summary>
    public class ITag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected ITag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.ITag"/> class.
        /// </summary>
        public ITag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned verbatim from the attribute.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Any string, including an empty one, is written unchanged.
                Element.SetAttributeValue("title", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A fresh array per call keeps callers from altering later results.
            return new[] { "itag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the ITag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of ITag class.</returns>
        public static implicit operator ITag(string path)
        {
            // String conversion goes through FromPath, the only path-based constructor route.
            return ITag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the ITag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static ITag FromPath(string path)
        {
            // The path is resolved first. No ITag is created if the lookup throws.
            return new ITag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a ITag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of ITag class.</returns>
        public static implicit operator ITag(Ranorex.Core.Element element)
        {
            // Element conversion goes through FromElement.
            return ITag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a ITag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static ITag FromElement(Ranorex.Core.Element element)
        {
            // Each call wraps the element in a new ITag object.
            return new ITag(element);
        }
    }
}
