using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Level 1 ISINDEX tag -  single-line text input control
    /// </summary>
    public class IsIndexTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected IsIndexTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.IsIndexTag"/> class.
        /// </summary>
        public IsIndexTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's prompt attribute. Deprecated - use child text instead.
        /// </summary>
        public virtual string Prompt
        {
            get
            {
                // The prompt text is returned verbatim. Per the summary, child text is the
                // preferred form.
                return GetAttributeValue<string>("prompt");
            }
            set
            {
                // The prompt string is written unchanged.
                Element.SetAttributeValue("prompt", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned as stored.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Tooltip text is passed through unchanged.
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
            // A new array on every call protects the reported capability.
            return new[] { "isindextag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the IsIndexTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of IsIndexTag class.</returns>
        public static implicit operator IsIndexTag(string path)
        {
            // String assignment routes through FromPath, so path handling lives in one method.
            return IsIndexTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the IsIndexTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static IsIndexTag FromPath(string path)
        {
            // The element is resolved before wrapping. A throwing lookup leaves no IsIndexTag.
            return new IsIndexTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a IsIndexTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of IsIndexTag class.</returns>
        public static implicit operator IsIndexTag(Ranorex.Core.Element element)
        {
            // Element conversion routes through FromElement.
            return IsIndexTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a IsIndexTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static IsIndexTag FromElement(Ranorex.Core.Element element)
        {
            // A new IsIndexTag is allocated per call.
            return new IsIndexTag(element);
        }
    }
}
