using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 INS tag. Defines inserted text.
    /// </summary>
    public class InsTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected InsTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.InsTag"/> class.
        /// </summary>
        public InsTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's cite attribute. Specifies a URL to a document that explains the reason why the text was changed.
        /// </summary>
        public virtual string Cite
        {
            get
            {
                // Cite holds a URL explaining the change and is returned as written.
                return GetAttributeValue<string>("cite");
            }
            set
            {
                // The URL is written without validation.
                Element.SetAttributeValue("cite", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's datetime attribute. Specifies the date and time of a change to the text.
        /// </summary>
        public virtual string Datetime
        {
            get
            {
                // The change timestamp is returned as unparsed text. No conversion to a date type
                // happens here.
                return GetAttributeValue<string>("datetime");
            }
            set
            {
                // The caller must format the string. Any text is written unchanged.
                Element.SetAttributeValue("datetime", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned verbatim.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Tooltip text is written unchanged.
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
            // A fresh array per call keeps the capability list safe from changes made by callers.
            return new[] { "instag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the InsTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of InsTag class.</returns>
        public static implicit operator InsTag(string path)
        {
            // String conversion delegates to FromPath.
            return InsTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the InsTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static InsTag FromPath(string path)
        {
            // Path lookup precedes construction. If it throws, no InsTag exists.
            return new InsTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a InsTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of InsTag class.</returns>
        public static implicit operator InsTag(Ranorex.Core.Element element)
        {
            // Element conversion delegates to FromElement.
            return InsTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a InsTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static InsTag FromElement(Ranorex.Core.Element element)
        {
            // Each call creates a distinct InsTag.
            return new InsTag(element);
        }
    }
}
