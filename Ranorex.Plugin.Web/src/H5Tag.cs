using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 H5 Tag
    /// </summary>
    public class H5Tag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected H5Tag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.H5Tag"/> class.
        /// </summary>
        public H5Tag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // The value comes back as raw attribute text. Keywords such as "left" or "center"
                // are not checked here.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // Any string is written to the element unchanged. Nothing here limits it to the
                // HTML alignment keywords.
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
                // The tooltip text is returned exactly as stored, with no trimming or decoding
                // here.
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
            // A new array is built on every call, so a caller that alters the returned array
            // cannot change what later calls report.
            return new[] { "h5tag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the H5Tag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of H5Tag class.</returns>
        public static implicit operator H5Tag(string path)
        {
            // Assigning a path string goes through FromPath, so logic for building from a path
            // lives in one place.
            return H5Tag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the H5Tag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static H5Tag FromPath(string path)
        {
            // The element is resolved from the path before the constructor runs. Whatever the
            // lookup does with a bad path happens before any H5Tag exists.
            return new H5Tag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a H5Tag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of H5Tag class.</returns>
        public static implicit operator H5Tag(Ranorex.Core.Element element)
        {
            // Converting an Element delegates to FromElement, which owns that construction path.
            return H5Tag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a H5Tag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static H5Tag FromElement(Ranorex.Core.Element element)
        {
            // Every call creates a new wrapper, so wrapping the same element twice gives two
            // distinct H5Tag objects.
            return new H5Tag(element);
        }
    }
}
