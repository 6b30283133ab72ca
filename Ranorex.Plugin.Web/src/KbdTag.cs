using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 KBD tag.
    /// </summary>
    public class KbdTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected KbdTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.KbdTag"/> class.
        /// </summary>
        public KbdTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip is returned as stored in the attribute.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Assigned text is written unchanged, with no trimming.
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
            // A new array per call means changes made by callers do not carry over.
            return new[] { "kbdtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the KbdTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of KbdTag class.</returns>
        public static implicit operator KbdTag(string path)
        {
            // String assignment is handled by FromPath, keeping path logic in one place.
            return KbdTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the KbdTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static KbdTag FromPath(string path)
        {
            // Lookup happens before construction. A failed lookup yields no KbdTag.
            return new KbdTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a KbdTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of KbdTag class.</returns>
        public static implicit operator KbdTag(Ranorex.Core.Element element)
        {
            // Element conversion is handled by FromElement.
            return KbdTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a KbdTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static KbdTag FromElement(Ranorex.Core.Element element)
        {
            // Every call returns a distinct KbdTag.
            return new KbdTag(element);
        }
    }
}
