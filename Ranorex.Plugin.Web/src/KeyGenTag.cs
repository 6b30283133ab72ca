using System.CodeDom.Compiler;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 KEYGEN tag. Generates key for form.
    /// </summary>
    public class KeyGenTag : WebElement
    {
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected KeyGenTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.KeyGenTag"/> class.
        /// </summary>
        public KeyGenTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's autofocus attribute. Specifies that an input field should automatically get focus when the page loads.
        /// </summary>
        public virtual string AutoFocus
        {
            get
            {
                // Autofocus is a boolean attribute, so its presence, not its text, turns it on.
                return GetAttributeValue<string>("autofocus");
            }
            set
            {
                // Assigning "false" still leaves the attribute present, which under HTML means on.
                Element.SetAttributeValue("autofocus", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's challenge attribute. Defines the challenge the key should be challenged with upon form submission.
        /// </summary>
        public virtual string Challenge
        {
            get
            {
                // The challenge string is returned as text.
                return GetAttributeValue<string>("challenge");
            }
            set
            {
                // The challenge is written unchanged. No format check is applied here.
                Element.SetAttributeValue("challenge", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's disabled attribute. Disable element.
        /// </summary>
        public virtual string Disabled
        {
            get
            {
                // Disabled is a boolean attribute, so presence disables the element whatever its
                // text.
                return GetAttributeValue<string>("disabled");
            }
            set
            {
                // Any assigned string, even "false", keeps the element disabled under HTML.
                Element.SetAttributeValue("disabled", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's keytype attribute. Defines the type of the key generator.
        /// </summary>
        public virtual string KeyType
        {
            get
            {
                // The key type is returned as text, e.g. "rsa".
                return GetAttributeValue<string>("keytype");
            }
            set
            {
                // The value is written without checking it against supported key types.
                Element.SetAttributeValue("keytype", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's name attribute. Specifies the name of the HTML element (for forms).
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The name is the key under which the generated key is submitted with the form.
                return GetAttributeValue<string>("name");
            }
            set
            {
                // Renaming changes the submitted key name.
                Element.SetAttributeValue("name", value);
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
            // A fresh array per call keeps the capability list safe from changes made by callers.
            return new[] { "keygentag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the KeyGenTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of KeyGenTag class.</returns>
        public static implicit operator KeyGenTag(string path)
        {
            // String conversion defers to FromPath.
            return KeyGenTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the KeyGenTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static KeyGenTag FromPath(string path)
        {
            // The path is resolved before construction. A throwing lookup creates no KeyGenTag.
            return new KeyGenTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a KeyGenTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of KeyGenTag class.</returns>
        public static implicit operator KeyGenTag(Ranorex.Core.Element element)
        {
            // Element conversion defers to FromElement.
            return KeyGenTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a KeyGenTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static KeyGenTag FromElement(Ranorex.Core.Element element)
        {
            // Each call allocates a new KeyGenTag.
            return new KeyGenTag(element);
        }
    }
}
