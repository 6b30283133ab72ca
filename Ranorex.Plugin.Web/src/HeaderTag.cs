using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 header tag.
    /// </summary>
    public class HeaderTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected HeaderTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.HeaderTag"/> class.
        /// </summary>
        public HeaderTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The header's tooltip is read as plain text, exactly as stored.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Whatever string is assigned is written unchanged. No validation happens here.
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
            // A new array on every call means a caller that changes the returned array cannot
            // affect other calls.
            return new[] { "headertag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the HeaderTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of HeaderTag class.</returns>
        public static implicit operator HeaderTag(string path)
        {
            // Implicit string conversion reuses FromPath, so only FromPath needs changing for path
            // handling.
            return HeaderTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the HeaderTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static HeaderTag FromPath(string path)
        {
            // The element lookup runs before the constructor. A failing lookup leaves no HeaderTag
            // behind.
            return new HeaderTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a HeaderTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of HeaderTag class.</returns>
        public static implicit operator HeaderTag(Ranorex.Core.Element element)
        {
            // Implicit element conversion reuses FromElement, keeping one construction route.
            return HeaderTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a HeaderTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static HeaderTag FromElement(Ranorex.Core.Element element)
        {
            // A new HeaderTag is created per call, so reference equality between two wrappers of
            // one element does not hold.
            return new HeaderTag(element);
        }
    }
}
