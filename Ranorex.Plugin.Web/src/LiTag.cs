using System;
using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Level 1 LI tag - List item
    /// </summary>
    public class LiTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LiTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LiTag"/> class.
        /// </summary>
        public LiTag(Core.Element element) : base(element)
        {}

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
        /// Gets or sets the tag's type attribute. Specifies the kind of marker used for the list item.
        /// </summary>
        public virtual string Type
        {
            get
            {
                // The marker kind is returned as text, e.g. "1", "a", "A", "i", "I", "disc" or
                // "square".
                return GetAttributeValue<string>("type");
            }
            set
            {
                // The marker string is written without a keyword check.
                Element.SetAttributeValue("type", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's value attribute. Specifies the value of an element.
        /// </summary>
        public virtual string Value
        {
            get
            {
                // In an ordered list, value sets this item's number as text. For example, "10"
                // here makes the following item number 11.
                return GetAttributeValue<string>("value");
            }
            set
            {
                // The number is written as given. Non-numeric text is not rejected here.
                Element.SetAttributeValue("value", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A fresh array per call keeps callers from changing what later calls report.
            return new[] { "litag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LiTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LiTag class.</returns>
        public static implicit operator LiTag(string path)
        {
            // String assignment delegates to FromPath.
            return LiTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LiTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LiTag FromPath(string path)
        {
            // Lookup precedes construction. A throwing lookup leaves no LiTag.
            return new LiTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LiTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LiTag class.</returns>
        public static implicit operator LiTag(Ranorex.Core.Element element)
        {
            // Element conversion delegates to FromElement.
            return LiTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LiTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LiTag FromElement(Ranorex.Core.Element element)
        {
            // Every call allocates a new LiTag around the element.
            return new LiTag(element);
        }
    }
}
