using System;
using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Level 1 LINK tag - A media-independent link
    /// </summary>
    public class LinkTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected LinkTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.LinkTag"/> class.
        /// </summary>
        public LinkTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's charset attribute. Specifies the character-encoding of a linked resource.
        /// </summary>
        public virtual string Charset
        {
            get
            {
                // The character encoding of the linked resource is returned as text, e.g. "UTF-8".
                return GetAttributeValue<string>("charset");
            }
            set
            {
                // The encoding name is written unchanged. It is not checked against known
                // encodings.
                Element.SetAttributeValue("charset", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's href attribute. Specifies the target URL of a hyperlink.
        /// </summary>
        public virtual string Href
        {
            get
            {
                // The URL is returned as written in the attribute, which may be relative.
                return GetAttributeValue<string>("href");
            }
            set
            {
                // The new URL is written as given, with no URL check here.
                Element.SetAttributeValue("href", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's media attribute. Specifies on what device the document will be displayed
        /// </summary>
        public virtual string Media
        {
            get
            {
                // Media holds a media query such as "screen and (max-width: 600px)". It is
                // returned as one string.
                return GetAttributeValue<string>("media");
            }
            set
            {
                // The query is written unparsed, so a malformed query is not rejected here.
                Element.SetAttributeValue("media", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's rel attribute. Specifies the relationship between the current document and the linked resource.
        /// </summary>
        public virtual string Rel
        {
            get
            {
                // Rel holds space-separated link types, e.g. "stylesheet" or "icon".
                return GetAttributeValue<string>("rel");
            }
            set
            {
                // The assigned text replaces every type. Join several with spaces before
                // assigning.
                Element.SetAttributeValue("rel", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's rev attribute. Specifies the relationship between the linked resource and the current document.
        /// </summary>
        public virtual string Rev
        {
            get
            {
                // Rev is the reverse relationship, from the linked resource back to this document,
                // with the same token format as Rel.
                return GetAttributeValue<string>("rev");
            }
            set
            {
                // The token list is replaced as a whole.
                Element.SetAttributeValue("rev", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's sizes attribute. Specifies the size of the linked resource.
        /// </summary>
        public virtual string Sizes
        {
            get
            {
                // Sizes lists dimensions separated by spaces, e.g. "16x16 32x32", or "any".
                return GetAttributeValue<string>("sizes");
            }
            set
            {
                // The list is written unchanged, without validating the format.
                Element.SetAttributeValue("sizes", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's target attribute. Specifies where to open the linked document
        /// </summary>
        public virtual string Target
        {
            get
            {
                // The target browsing context, such as "_blank" or a frame name, is returned as
                // text.
                return GetAttributeValue<string>("target");
            }
            set
            {
                // The target string is written unchanged.
                Element.SetAttributeValue("target", value);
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
        /// Gets or sets the tag's type attribute. Specifies the MIME type of the linked resource.
        /// </summary>
        public virtual string Type
        {
            get
            {
                // The MIME type is returned as text, e.g. "text/css".
                return GetAttributeValue<string>("type");
            }
            set
            {
                // Any string is written. It is not checked to be a valid MIME type.
                Element.SetAttributeValue("type", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A new array each call keeps callers from altering the capability list.
            return new[] { "linktag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the LinkTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of LinkTag class.</returns>
        public static implicit operator LinkTag(string path)
        {
            // String conversion goes through FromPath.
            return LinkTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the LinkTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static LinkTag FromPath(string path)
        {
            // The path is resolved before construction. A failed lookup creates no LinkTag.
            return new LinkTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a LinkTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of LinkTag class.</returns>
        public static implicit operator LinkTag(Ranorex.Core.Element element)
        {
            // Element conversion goes through FromElement.
            return LinkTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a LinkTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static LinkTag FromElement(Ranorex.Core.Element element)
        {
            // Each call produces a distinct LinkTag.
            return new LinkTag(element);
        }
    }
}
