using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML4 Level 1 H6 tag - Heading 6
    /// </summary>
    public class H6Tag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected H6Tag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.H6Tag"/> class.
        /// </summary>
        public H6Tag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Raw attribute text is returned. Alignment keywords are not validated or
                // normalised.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // The value goes to the element as given. An empty string is passed on like any
                // other text.
                Element.SetAttributeValue("align", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned verbatim from the title attribute.
                return GetAttributeValue<string>("title");
            }
            set
            {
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
            // A fresh array per call keeps callers from changing the capability list seen by later
            // calls.
            return new[] { "h6tag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the H6Tag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of H6Tag class.</returns>
        public static implicit operator H6Tag(string path)
        {
            // String assignment delegates to FromPath, so path-based construction stays in one
            // place.
            return H6Tag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the H6Tag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static H6Tag FromPath(string path)
        {
            // The path is resolved to an element first, and only then wrapped. No H6Tag exists if
            // that lookup throws.
            return new H6Tag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a H6Tag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of H6Tag class.</returns>
        public static implicit operator H6Tag(Ranorex.Core.Element element)
        {
            // Element conversion delegates to FromElement so both entry points share one
            // constructor call.
            return H6Tag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a H6Tag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static H6Tag FromElement(Ranorex.Core.Element element)
        {
            // Each call allocates a new wrapper, even for an element that is already wrapped
            // elsewhere.
            return new H6Tag(element);
        }
    }
}
