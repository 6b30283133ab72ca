using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex
{
    /// <summary>
    /// HTML5 INPUT tag.
    /// </summary>
    public class InputTag : WebElement
    {
        /// <summary>
        /// Gets or sets the tag's readonly attribute. Specifies that an input field is read-only
        /// </summary>
        public virtual string ReadOnly
        {
            get
            {
                // Readonly is a boolean attribute. Under HTML its presence means on whatever its
                // text, so the returned string is not a true/false value.
                return GetAttributeValue<string>("readonly");
            }
            set
            {
                // Assigning "false" still leaves the attribute present, and under HTML the field
                // stays read-only.
                Element.SetAttributeValue("readonly", value);
            }
        }
        /// <summary>
        /// Protected default constructor.
        /// </summary>
        protected InputTag()
        {}

        /// <summary>Initializes a new instance of the <see cref="Ranorex.InputTag"/> class.
        /// </summary>
        public InputTag(Core.Element element) : base(element)
        {}

        /// <summary>
        /// Gets or sets the tag's accept attribute. Specifies the types of files that the server accepts (that can be submitted through a file upload)
        /// </summary>
        public virtual string Accept
        {
            get
            {
                // Accept is a comma-separated list of types or extensions, e.g. ".png,image/jpeg".
                // It is returned as one string.
                return GetAttributeValue<string>("accept");
            }
            set
            {
                // The whole list is replaced. Join several entries with commas before assigning.
                Element.SetAttributeValue("accept", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's align attribute. This defines a horizontal alignment.
        /// </summary>
        public virtual string Align
        {
            get
            {
                // Alignment is returned as unvalidated text.
                return GetAttributeValue<string>("align");
            }
            set
            {
                // Any string is written unchanged.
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
                // Alt text applies to image inputs under HTML and is returned verbatim.
                return GetAttributeValue<string>("alt");
            }
            set
            {
                // The value is written as given.
                Element.SetAttributeValue("alt", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's autocomplete attribute. Specifies whether a form field should have autocomplete "on" or "off".
        /// </summary>
        public virtual string AutoComplete
        {
            get
            {
                // Autocomplete is text such as "on", "off" or a field hint, not a boolean.
                return GetAttributeValue<string>("autocomplete");
            }
            set
            {
                // The assigned token string is written without checking it.
                Element.SetAttributeValue("autocomplete", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's autofocus attribute. Specifies that an input field should automatically get focus when the page loads.
        /// </summary>
        public virtual string AutoFocus
        {
            get
            {
                // Autofocus is a boolean attribute whose presence, not its text, switches it on
                // under HTML.
                return GetAttributeValue<string>("autofocus");
            }
            set
            {
                // Any assigned string, including "false", leaves the attribute present.
                Element.SetAttributeValue("autofocus", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's checked attribute. Specifies that an input element should be pre-selected when the page loads (for type="checkbox" or type="radio")
        /// </summary>
        public virtual string Checked
        {
            get
            {
                // Checked is a boolean attribute. Under HTML, presence means checked, so
                // checked="" still counts as checked.
                return GetAttributeValue<string>("checked");
            }
            set
            {
                // Assigning "false" still leaves the attribute present, which under HTML means
                // checked.
                Element.SetAttributeValue("checked", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's disabled attribute. Specifies that the input element should be disabled
        /// </summary>
        public virtual string Disabled
        {
            get
            {
                // Disabled is a boolean attribute, so presence disables the control whatever the
                // text.
                return GetAttributeValue<string>("disabled");
            }
            set
            {
                // Writing "false" keeps the attribute present, and under HTML the control stays
                // disabled.
                Element.SetAttributeValue("disabled", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's formaction attribute. Specifies the URL of the file that will process the input control when the form is submitted (for type="submit" and type="image")
        /// </summary>
        public virtual string FormAction
        {
            get
            {
                // The submit URL for this control is returned as written in the attribute, which
                // may be relative.
                return GetAttributeValue<string>("formaction");
            }
            set
            {
                // The URL is written unchanged, with no check here.
                Element.SetAttributeValue("formaction", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's formenctype attribute. Specifies how form-data should be encoded before sending it to a server (for type="submit" and type="image")
        /// </summary>
        public virtual string FormEncType
        {
            get
            {
                // The encoding is returned as text, e.g. "multipart/form-data".
                return GetAttributeValue<string>("formenctype");
            }
            set
            {
                // The encoding string is passed through unvalidated.
                Element.SetAttributeValue("formenctype", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's formmethod attribute. Defines the HTTP method for sending data to the action URL (for type="submit" and type="image")
        /// </summary>
        public virtual string FormMethod
        {
            get
            {
                // The HTTP method is returned as text such as "get" or "post".
                return GetAttributeValue<string>("formmethod");
            }
            set
            {
                // Any method string is written. Nothing restricts it to "get" or "post" here.
                Element.SetAttributeValue("formmethod", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's formnovalidate attribute. Defines that form elements should not be validated when submitted
        /// </summary>
        public virtual string FormNoValidate
        {
            get
            {
                // Formnovalidate is a boolean attribute whose presence, not its text, turns it on.
                return GetAttributeValue<string>("formnovalidate");
            }
            set
            {
                // Any assigned string leaves the attribute present, even "false".
                Element.SetAttributeValue("formnovalidate", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's formtarget attribute. Specifies the target of the address in the form action.
        /// </summary>
        public virtual string FormTarget
        {
            get
            {
                // The target browsing context, such as "_blank" or a frame name, is returned as
                // text.
                return GetAttributeValue<string>("formtarget");
            }
            set
            {
                // The target string is written unchanged.
                Element.SetAttributeValue("formtarget", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's height attribute. Specifies the height of an element.
        /// </summary>
        public virtual string Height
        {
            get
            {
                // Height is text in pixels under HTML and is not parsed.
                return GetAttributeValue<string>("height");
            }
            set
            {
                // The height string is written as given.
                Element.SetAttributeValue("height", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's list attribute. Refers to a <datalist> element that contains pre-defined options for an <input> element.
        /// </summary>
        public virtual string List
        {
            get
            {
                // List holds the id of a datalist element. For example, "colors" links to the
                // element with id="colors".
                return GetAttributeValue<string>("list");
            }
            set
            {
                // The id is written unchanged. Nothing here checks that a matching datalist
                // exists.
                Element.SetAttributeValue("list", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's max attribute. Specifies the maximum value for an <input> element
        /// </summary>
        public virtual string Max
        {
            get
            {
                // Max is text, so a number, a date or a time string all come back as written.
                return GetAttributeValue<string>("max");
            }
            set
            {
                // Numbers must be formatted by the caller. Nothing checks that Max is at least
                // Min.
                Element.SetAttributeValue("max", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's maxlength attribute. Specifies the maximum number of characters allowed in an element.
        /// </summary>
        public virtual string Maxlength
        {
            get
            {
                // Maxlength is a character count as text, e.g. "10" allows at most ten characters.
                return GetAttributeValue<string>("maxlength");
            }
            set
            {
                // The limit is written as given. Negative or non-numeric text is not rejected
                // here.
                Element.SetAttributeValue("maxlength", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's min attribute. Specifies the minimum value for an <input> element.
        /// </summary>
        public virtual string Min
        {
            get
            {
                // Min is text and, under HTML, also the base for Step.
                return GetAttributeValue<string>("min");
            }
            set
            {
                // The value is written unchanged, with no comparison against Max.
                Element.SetAttributeValue("min", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's multiple attribute. Specifies that a user can enter more than one value in an <input> element.
        /// </summary>
        public virtual string Multiple
        {
            get
            {
                // Multiple is a boolean attribute, so presence enables it whatever the text.
                return GetAttributeValue<string>("multiple");
            }
            set
            {
                // Assigning "false" still leaves the attribute present.
                Element.SetAttributeValue("multiple", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's name attribute. Specifies the name of the HTML element (for forms).
        /// </summary>
        public virtual string Name
        {
            get
            {
                // The name is the key under which this field's value is submitted with the form.
                return GetAttributeValue<string>("name");
            }
            set
            {
                // Renaming the field changes the key its value is submitted under.
                Element.SetAttributeValue("name", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's pattern attribute. Specifies a regular expression that an <input> element's value is checked against. Used with the type attribute values: "text", "tel", "email", "url", "password", and "search".
        /// </summary>
        public virtual string Pattern
        {
            get
            {
                // Under HTML the pattern must match the whole value. For example, "[0-9]{3}"
                // accepts "123" but not "1234".
                return GetAttributeValue<string>("pattern");
            }
            set
            {
                // The expression is written as given, without compiling or checking it here.
                Element.SetAttributeValue("pattern", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's placeholder attribute. Specifies a short hint that describes the expected value of an <input> element
        /// </summary>
        public virtual string Placeholder
        {
            get
            {
                // The hint text is returned verbatim.
                return GetAttributeValue<string>("placeholder");
            }
            set
            {
                // The hint is written unchanged.
                Element.SetAttributeValue("placeholder", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's required attribute. Specifies that the value of an input element is required.
        /// </summary>
        public virtual string Required
        {
            get
            {
                // Required is a boolean attribute whose presence, not its text, makes the field
                // mandatory.
                return GetAttributeValue<string>("required");
            }
            set
            {
                // Any assigned string, including "false", leaves the field required under HTML.
                Element.SetAttributeValue("required", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's size attribute. Specifies the visible width, in characters, of an <input> element.
        /// </summary>
        public virtual string Size
        {
            get
            {
                // Size is the visible width in characters, as text, e.g. "20".
                return GetAttributeValue<string>("size");
            }
            set
            {
                // The value is written unchecked, so non-numeric text passes through.
                Element.SetAttributeValue("size", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's src attribute. Specifies the URL of the image to use in an element.
        /// </summary>
        public virtual string Src
        {
            get
            {
                // The image URL for image inputs is returned as written in the attribute.
                return GetAttributeValue<string>("src");
            }
            set
            {
                // The URL string is written unchanged.
                Element.SetAttributeValue("src", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's step attribute. Specifies the interval between legal numbers in an <input> element.
        /// </summary>
        public virtual string Step
        {
            get
            {
                // Step is text and may be "any". With min "0" and step "5", valid values are 0, 5,
                // 10 and so on.
                return GetAttributeValue<string>("step");
            }
            set
            {
                // Changing Step without Min keeps the default step base under HTML.
                Element.SetAttributeValue("step", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's tabindex attribute. Specifies the tabbing order of an element.
        /// </summary>
        public virtual string Tabindex
        {
            get
            {
                // Tabindex is text. "0" follows document order, and a negative value leaves the
                // element focusable but out of the tab sequence.
                return GetAttributeValue<string>("tabindex");
            }
            set
            {
                // The value is written unchanged, with no numeric check.
                Element.SetAttributeValue("tabindex", value);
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
        /// Gets or sets the tag's type attribute. Specifies the type of <input> element to display.
        /// </summary>
        public virtual string Type
        {
            get
            {
                // Type is text such as "text", "checkbox" or "submit". It decides which of the
                // other attributes apply.
                return GetAttributeValue<string>("type");
            }
            set
            {
                // Switching Type changes which attributes take effect, e.g. Checked matters only
                // for "checkbox" or "radio".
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
                // The value attribute is returned as text, whatever the input type.
                return GetAttributeValue<string>("value");
            }
            set
            {
                // Assigned text goes straight to the "value" attribute.
                Element.SetAttributeValue("value", value);
            }
        }
        /// <summary>
        /// Gets or sets the tag's width attribute. Specifies the width of an element.
        /// </summary>
        public virtual string Width
        {
            get
            {
                // Width is text in pixels under HTML and is not parsed.
                return GetAttributeValue<string>("width");
            }
            set
            {
                // The width string is written as given.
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
            // A new array each call keeps callers from changing the capability seen later.
            return new[] { "inputtag" };
          }
        }

        /// <summary>
        /// Converts a path string to a new instance of the InputTag wrapper class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        /// <returns>New instance of InputTag class.</returns>
        public static implicit operator InputTag(string path)
        {
            // String assignment uses FromPath, the single place for path-based creation.
            return InputTag.FromPath(path);
        }

        /// <summary>
        /// Converts a path string to a new instance of the InputTag element class.
        /// </summary>
        /// <param name="path">XPath expression acting as fully qualified path to 
        /// the target element</param>
        public static InputTag FromPath(string path)
        {
            // The path is resolved before construction. A failing lookup creates no InputTag.
            return new InputTag(Ranorex.Core.Element.FromPath(path));
        }

        /// <summary>
        /// Converts an Element instance to a InputTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        /// <returns>New instance of InputTag class.</returns>
        public static implicit operator InputTag(Ranorex.Core.Element element)
        {
            // Element conversion uses FromElement for construction.
            return InputTag.FromElement(element);
        }

        /// <summary>
        /// Converts an Element instance to a InputTag instance.
        /// </summary>
        /// <param name="element">The element to convert.</param>
        public static InputTag FromElement(Ranorex.Core.Element element)
        {
            // Each call produces a new InputTag, even for the same element.
            return new InputTag(element);
        }
    }
}
