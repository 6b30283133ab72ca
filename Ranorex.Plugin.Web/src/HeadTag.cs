using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML4 Level 1 Head tag - Document head
    /// </summary>
    public class HeadTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected HeadTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.HeadTag"/> class.
        /// </summary>
        public HeadTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's profile attribute. This contains URIs.
        /// </summary>
        public virtual string Profile
        {
            get
            {
                // In HTML4 the profile value can hold several URIs separated by spaces. It comes
                // back as one undivided string.
                return GetAttributeValue<string>("profile");
            }
            set
            {
                // The assigned text replaces the whole profile value. To keep several URIs, join
                // them with spaces before assigning.
                Element.SetAttributeValue("profile", value);
            }
        }

        /// <summary>
        /// Gets the capabilities required by this adapter.
        /// </summary>
        protected override string[] RequiredCapabilities
        {
          get
          {
            // A fresh array on each call protects the reported capability from changes made by
            // callers.
            return new[] { "headtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the HeadTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of HeadTag class.</returns>
        public static implicit operator HeadTag(string path)
        {
            // Path strings convert through FromPath, the single place that builds a HeadTag from a
            // path.
            return HeadTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the HeadTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static HeadTag FromPath(string path)
        {
            // The path is resolved first. The constructor only ever receives the element that the
            // lookup produced.
            return new HeadTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a HeadTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of HeadTag class.</returns>
        public static implicit operator HeadTag(Ranorex.Core.Element element)
        {
            // Element conversion funnels through FromElement so construction logic is not
            // duplicated.
            return HeadTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a HeadTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static HeadTag FromElement(Ranorex.Core.Element element)
        {
            // Each call wraps anew. Callers wanting one shared wrapper must keep their own
            // reference.
            return new HeadTag(element);
        }
    }
}
