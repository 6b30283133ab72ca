using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 LABEL tag.
    /// </summary>
    public class LabelTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LabelTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LabelTag"/> class.
        /// </summary>
        public LabelTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's for attribute. This defines what the label is for.
        /// </summary>
        public virtual string For
        {
            get
            {
                // "For" holds the id of the labelled control. For example, "email" points at the
                // element with id="email".
                return GetAttributeValue<string>("for");
            }
            set
            {
                // The id is written unchanged. Nothing here checks that a control with that id
                // exists.
                Element.SetAttributeValue("for", value);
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
            // A new array per call keeps the reported capability safe from callers.
            return new[] { "labeltag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LabelTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LabelTag class.</returns>
        public static implicit operator LabelTag(string path)
        {
            // String assignment goes through FromPath.
            return LabelTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LabelTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LabelTag FromPath(string path)
        {
            // Lookup precedes construction. If it throws, no LabelTag exists.
            return new LabelTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LabelTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LabelTag class.</returns>
        public static implicit operator LabelTag(Ranorex.Core.Element element)
        {
            // Element conversion goes through FromElement.
            return LabelTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LabelTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LabelTag FromElement(Ranorex.Core.Element element)
        {
            // Each call creates a separate LabelTag, even for the same element.
            return new LabelTag(element);
        }
    }
}
