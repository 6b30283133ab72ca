using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 LEGEND tag. FieldSet caption.
    /// </summary>
    public class LegendTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LegendTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LegendTag"/> class.
        /// </summary>
        public LegendTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Alignment of the caption is returned as raw text such as "left" or "center".
                return GetAttributeValue<string>("align");
            }
            set
            {
                // Any string is written without a keyword check.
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
                // The tooltip is returned as stored.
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
            // A fresh array per call prevents callers from changing later results.
            return new[] { "legendtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LegendTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LegendTag class.</returns>
        public static implicit operator LegendTag(string path)
        {
            // String conversion relies on FromPath, the single path-based creation point.
            return LegendTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LegendTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LegendTag FromPath(string path)
        {
            // The path is resolved before wrapping. A failing lookup leaves no LegendTag.
            return new LegendTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LegendTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LegendTag class.</returns>
        public static implicit operator LegendTag(Ranorex.Core.Element element)
        {
            // Element conversion relies on FromElement.
            return LegendTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LegendTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LegendTag FromElement(Ranorex.Core.Element element)
        {
            // Every call returns a new LegendTag object.
            return new LegendTag(element);
        }
    }
}
