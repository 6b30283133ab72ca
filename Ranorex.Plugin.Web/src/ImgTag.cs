using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 IMG tag.
    /// </summary>
    public class ImgTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected ImgTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.ImgTag"/> class.
        /// </summary>
        public ImgTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Alignment is raw text and is not checked against HTML keywords.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // The assigned value is written unchanged.
                Element.SetAttributeValue("align", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's alt attribute. This contains an alternative text.
        /// </summary>
        public virtual string Alt
        {
            get
            {
                // Alt text is returned verbatim. Under HTML, an empty alt value marks the image as
                // decorative, which differs from having no alt at all.
                return GetAttributeValue<string>("alt");
            }
            set
            {
                // Assigning an empty string still sets the attribute, and under HTML that marks
                // the image as decorative.
                Element.SetAttributeValue("alt", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's border attribute. Specifies the width of the border around an image. Must use CSS instead.
        /// </summary>
        public virtual string Border
        {
            get
            {
                // The border width is returned as text, e.g. "1" for one pixel.
                return GetAttributeValue<string>("border");
            }
            set
            {
                // Numbers must be formatted as strings by the caller. Nothing is validated here.
                Element.SetAttributeValue("border", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's height attribute. Specifies the height of an element.
        /// </summary>
        public virtual string Height
        {
            get
            {
                // Height is text, pixels like "120" under HTML, and is not parsed.
                return GetAttributeValue<string>("height");
            }
            set
            {
                // The height string goes to the element unchanged.
                Element.SetAttributeValue("height", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's hspace attribute. Specifies the left and right margin of an image. Must use CSS instead.
        /// </summary>
        public virtual string Hspace
        {
            get
            {
                // The horizontal margin is text in pixels, applied to both left and right.
                return GetAttributeValue<string>("hspace");
            }
            set
            {
                // The value is written without range checks.
                Element.SetAttributeValue("hspace", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's name attribute. Specifies the name of the HTML element (for forms).
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The name is returned as written in the attribute.
                return GetAttributeValue<string>("name");
            }
            set
            {
                // Any name string is passed through.
                Element.SetAttributeValue("name", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's src attribute. Specifies the URL of the image to use in an element.
        /// </summary>
        public virtual string Src
        {
            get
            {
                // The image URL is returned as written in the attribute, which may be relative.
                return GetAttributeValue<string>("src");
            }
            set
            {
                // The new URL is written as given, with no URL check here.
                Element.SetAttributeValue("src", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's title attribute. This contains a tooltip.
        /// </summary>
        public virtual string Title
        {
            get
            {
                // The tooltip text is returned verbatim.
                return GetAttributeValue<string>("title");
            }
            set
            {
                // Tooltip text is written unchanged.
                Element.SetAttributeValue("title", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's usemap attribute. Specifies an image as a client-side image map.
        /// </summary>
        public virtual string Usemap
        {
            get
            {
                // Under HTML, usemap holds a hash-name reference such as "#planets" that matches a
                // map element's name.
                return GetAttributeValue<string>("usemap");
            }
            set
            {
                // The reference is written as given. Without the leading "#" it does not form a
                // valid hash-name reference under HTML.
                Element.SetAttributeValue("usemap", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's vspace attribute. Specifies the top and bottom margin of an image. Must use CSS instead.
        /// </summary>
        public virtual string Vspace
        {
            get
            {
                // The vertical margin is text in pixels, applied to both top and bottom.
                return GetAttributeValue<string>("vspace");
            }
            set
            {
                // The value is written without validation.
                Element.SetAttributeValue("vspace", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's width attribute. Specifies the width of an element.
        /// </summary>
        public virtual string Width
        {
            get
            {
                // Width is text, pixels like "200" under HTML, and is not parsed.
                return GetAttributeValue<string>("width");
            }
            set
            {
                // The width string is passed through unchanged.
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
            // A new array per call keeps the capability list safe from changes made by callers.
            return new[] { "imgtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the ImgTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of ImgTag class.</returns>
        public static implicit operator ImgTag(string path)
        {
            // String assignment delegates to FromPath.
            return ImgTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the ImgTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static ImgTag FromPath(string path)
        {
            // The path is resolved before construction. A throwing lookup leaves no ImgTag.
            return new ImgTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a ImgTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of ImgTag class.</returns>
        public static implicit operator ImgTag(Ranorex.Core.Element element)
        {
            // Element conversion delegates to FromElement.
            return ImgTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a ImgTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static ImgTag FromElement(Ranorex.Core.Element element)
        {
            // Each call creates a separate ImgTag around the element.
            return new ImgTag(element);
        }
    }
}
