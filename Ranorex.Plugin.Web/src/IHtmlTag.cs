using System;
using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML Level 1 IHTML tag - Information about document version
    /// </summary>
    public class IHtmlTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected IHtmlTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.IHtmlTag"/> class.
        /// </summary>
        public IHtmlTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's version attribute. Specifies the HTML version of an HTML document. (Not supported in HTML5 Doctype)
        /// </summary>
        public virtual string Version
        {
            get
            {
                // The version text is returned as stored. Per the summary, HTML5 documents do not
                // use this attribute.
                return GetAttributeValue<string>("version");
            }
            set
            {
                // Any string is written without a format check.
                Element.SetAttributeValue("version", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // The array is rebuilt on every call, so changes made by callers do not persist.
            return new[] { "ihtmltag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the IHtmlTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of IHtmlTag class.</returns>
        public static implicit operator IHtmlTag(string path)
        {
            // String conversion relies on FromPath, so path handling is defined once.
            return IHtmlTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the IHtmlTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static IHtmlTag FromPath(string path)
        {
            // Element lookup precedes construction. If it throws, no IHtmlTag is made.
            return new IHtmlTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a IHtmlTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of IHtmlTag class.</returns>
        public static implicit operator IHtmlTag(Ranorex.Core.Element element)
        {
            // Element conversion relies on FromElement for construction.
            return IHtmlTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a IHtmlTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static IHtmlTag FromElement(Ranorex.Core.Element element)
        {
            // A new wrapper results from every call.
            return new IHtmlTag(element);
        }
    }
}
