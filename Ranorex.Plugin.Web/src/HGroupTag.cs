using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 HGROUP tag.
    /// </summary>
    public class HGroupTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected HGroupTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.HGroupTag"/> class.
        /// </summary>
        public HGroupTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned as plain attribute text.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Assigned text is passed on unchanged, including empty strings.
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
            // A new array per call keeps the capability list safe from callers who modify it.
            return new[] { "hgrouptag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the HGroupTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of HGroupTag class.</returns>
        public static implicit operator HGroupTag(string path)
        {
            // String conversion defers to FromPath, so path-based creation is defined once.
            return HGroupTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the HGroupTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static HGroupTag FromPath(string path)
        {
            // Lookup precedes construction. If resolving the path throws, no HGroupTag is created.
            return new HGroupTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a HGroupTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of HGroupTag class.</returns>
        public static implicit operator HGroupTag(Ranorex.Core.Element element)
        {
            // Element conversion defers to FromElement, the single construction point.
            return HGroupTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a HGroupTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static HGroupTag FromElement(Ranorex.Core.Element element)
        {
            // Every call yields a distinct HGroupTag object, even for the same element.
            return new HGroupTag(element);
        }
    }
}
