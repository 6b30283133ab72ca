using System.CodeDom.Compiler;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Level 1 HR tag - Horizontal Rule
    /// </summary>
    public class HrTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected HrTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.HrTag"/> class.
        /// </summary>
        public HrTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. Specifies the alignment of the hr element which affects the whole line.
        /// Align is only used if the width attribute is set to non-default value, and the width is less than 100%.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Align is raw text such as "left", "center" or "right". No keyword check is made
                // here.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // The new alignment is written as given. Per the summary, it only shows when Width
                // is below 100%.
                Element.SetAttributeValue("align", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's size attribute. Specifies the height of the hr element.
        /// </summary>
        public virtual string Size
        {
            get
            {
                // Size is the rule's height as text, e.g. "2" for two pixels. It is not parsed to
                // a number here.
                return GetAttributeValue<string>("size");
            }
            set
            {
                // Numeric input must be formatted by the caller. Any string, numeric or not, is
                // passed through.
                Element.SetAttributeValue("size", value);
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
                // Assigned tooltip text is written unchanged.
                Element.SetAttributeValue("title", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's width attribute. Specifies the length of the hr element.
        /// </summary>
        public virtual string Width
        {
            get
            {
                // Width is text and may be a pixel count or a percentage. "50%" and "50" mean
                // different lengths and both come back as written.
                return GetAttributeValue<string>("width");
            }
            set
            {
                // Setting "100%" or leaving width at its default makes Align have no visible
                // effect. For example, Width "50%" with Align "right" pushes the rule to the right
                // half.
                Element.SetAttributeValue("width", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A new array is returned each call, so callers cannot change the capability seen
            // later.
            return new[] { "hrtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the HrTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of HrTag class.</returns>
        public static implicit operator HrTag(string path)
        {
            // String assignment uses FromPath, keeping path handling in a single method.
            return HrTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the HrTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static HrTag FromPath(string path)
        {
            // Path resolution happens before construction. No HrTag exists if it throws.
            return new HrTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a HrTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of HrTag class.</returns>
        public static implicit operator HrTag(Ranorex.Core.Element element)
        {
            // Element conversion uses FromElement as its only construction route.
            return HrTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a HrTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static HrTag FromElement(Ranorex.Core.Element element)
        {
            // Each call creates a separate HrTag around the given element.
            return new HrTag(element);
        }
    }
}
