using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 IFRAME tag.
    /// </summary>
    public class IFrameTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected IFrameTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.IFrameTag"/> class.
        /// </summary>
        public IFrameTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Alignment comes back as unvalidated text.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // Any string is written as given.
                Element.SetAttributeValue("align", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's frameborder attribute. Specifies whether or not to display a border around the frame.
        /// </summary>
        public virtual string Frameborder
        {
            get
            {
                // Under HTML, frameborder takes "1" to show a border and "0" to hide it. The value
                // is returned as text, not a boolean.
                return GetAttributeValue<string>("frameborder");
            }
            set
            {
                // Numbers must be passed as strings such as "0". Nothing here restricts the value
                // to "0" or "1".
                Element.SetAttributeValue("frameborder", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's height attribute. Specifies the height of an element.
        /// </summary>
        public virtual string Height
        {
            get
            {
                // Height is text, either a pixel count like "300" or a percentage, and is not
                // parsed.
                return GetAttributeValue<string>("height");
            }
            set
            {
                // The height string is written unchanged. Unit formatting is up to the caller.
                Element.SetAttributeValue("height", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's marginheight attribute. Specifies the top and bottom margins of the iframe.
        /// </summary>
        public virtual string Marginheight
        {
            get
            {
                // The top and bottom margin is returned as text, in pixels under HTML.
                return GetAttributeValue<string>("marginheight");
            }
            set
            {
                // The margin string is passed through without range checks.
                Element.SetAttributeValue("marginheight", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's marginwidth attribute. Specifies the right and left margins of the iframe.
        /// </summary>
        public virtual string Marginwidth
        {
            get
            {
                // The left and right margin is returned as text, in pixels under HTML.
                return GetAttributeValue<string>("marginwidth");
            }
            set
            {
                // The value is written as given, so negative or non-numeric text is not rejected
                // here.
                Element.SetAttributeValue("marginwidth", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's name attribute. Specifies the name of the HTML element (for forms).
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The frame name is what links and forms use as a target to load into this frame.
                return GetAttributeValue<string>("name");
            }
            set
            {
                // Changing the name changes which targets address this frame.
                Element.SetAttributeValue("name", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's sandbox attribute. Defines restrictions for the content of the <iframe>
        /// </summary>
        public virtual string SandBox
        {
            get
            {
                // Sandbox holds space-separated tokens such as "allow-scripts allow-forms". Under
                // HTML an empty but present value applies every restriction, so "" is stricter
                // than having no attribute at all.
                return GetAttributeValue<string>("sandbox");
            }
            set
            {
                // The assigned text replaces the whole token list. To add one permission, append
                // it to the existing tokens rather than assigning it alone.
                Element.SetAttributeValue("sandbox", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's scrolling attribute. Specifies whether or not to display scrollbars in the iframe.
        /// </summary>
        public virtual string Scrolling
        {
            get
            {
                // Scrolling is returned as text such as "yes", "no" or "auto".
                return GetAttributeValue<string>("scrolling");
            }
            set
            {
                // The value is written unchecked against those keywords.
                Element.SetAttributeValue("scrolling", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's seamless attribute. Specifies that an <iframe> should be rendered in a way that makes it look like it is part of the containing document.
        /// </summary>
        public virtual string Seamless
        {
            get
            {
                // Seamless is a boolean attribute. Under HTML its presence, not its text, turns it
                // on, so the returned string is not a true/false value.
                return GetAttributeValue<string>("seamless");
            }
            set
            {
                // Assigning "false" still leaves the attribute present, and under HTML that still
                // means on.
                Element.SetAttributeValue("seamless", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's src attribute. Specifies the URL of the document to embed in the <iframe>.
        /// </summary>
        public virtual string Src
        {
            get
            {
                // The embedded document's URL is returned as written in the attribute, which may
                // be relative.
                return GetAttributeValue<string>("src");
            }
            set
            {
                // Writing a new URL leaves any srcdoc value in place. Under HTML, srcdoc wins over
                // src when both are set.
                Element.SetAttributeValue("src", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's srcdoc attribute. Specifies the HTML content of the page to show in the <iframe>.
        /// </summary>
        public virtual string SrcDoc
        {
            get
            {
                // The inline HTML is returned as one string, markup included.
                return GetAttributeValue<string>("srcdoc");
            }
            set
            {
                // Under HTML this content takes precedence over Src while the attribute is
                // present.
                Element.SetAttributeValue("srcdoc", value);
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
        /// Gets or sets the tag's width attribute. Specifies the width of an element.
        /// </summary>
        public virtual string Width
        {
            get
            {
                // Width is text, either pixels like "400" or a percentage, and is not parsed here.
                return GetAttributeValue<string>("width");
            }
            set
            {
                // The width string is passed through without validation.
                Element.SetAttributeValue("width", value);
            }
        }

        /// <summary>
        /// ExecuteScript adapter action, executes javascript inside the iframe.
        /// </summary>
        /// <param name="code">JavaScript code to be executed.</param>
        /// <returns>The result of the JavaScript execution.</returns>
        public virtual string ExecuteScript(string code)
        {
            // The script text is the only argument. The result is cast to string, so a non-string
            // result throws InvalidCastException, while a null result comes back as null.
            return (string)Element.InvokeAction("executescript", new object[]{code});
        }

        /// <summary>
        /// GetDocHtml adapter action, returns the HTML of the inner document.
        /// </summary>
        /// <returns>inner HTML code as string.</returns>
        public virtual string GetDocHtml()
        {
            // No arguments are sent. The same cast rule applies: anything other than a string or
            // null makes the cast throw.
            return (string)Element.InvokeAction("getdochtml", new object[]{});
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A new array each call means callers cannot change the reported capability.
            return new[] { "iframetag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the IFrameTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of IFrameTag class.</returns>
        public static implicit operator IFrameTag(string path)
        {
            // String assignment goes through FromPath, the single place for path-based creation.
            return IFrameTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the IFrameTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static IFrameTag FromPath(string path)
        {
            // The path is resolved before the constructor runs. A throwing lookup leaves no
            // IFrameTag.
            return new IFrameTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a IFrameTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of IFrameTag class.</returns>
        public static implicit operator IFrameTag(Ranorex.Core.Element element)
        {
            // Element conversion goes through FromElement to keep one construction route.
            return IFrameTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a IFrameTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static IFrameTag FromElement(Ranorex.Core.Element element)
        {
            // Each call creates a new IFrameTag, even for an element that is already wrapped.
            return new IFrameTag(element);
        }
    }
}
