using System;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Input button; used to initiate action or as source of keyboard events. (x)html element: button. Recommended capabilities: buttonelement.
	/// </summary>
	public class ButtonTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected ButtonTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate ButtonTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public ButtonTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// The autofocus attribute allows the author to specify which form control in a page is to be focused when the page is loaded; the new behavior is as follows: Browsers must assign the focus to the first form control seen in a document that has an autofocus attribute specified for that document. 
		/// </summary>
		public virtual string AutoFocus
		{
			get
			{
				// The value is raw text, not a bool. In HTML, presence alone turns autofocus on,
				// whatever the text.
				return GetAttributeValue<string>("autofocus");
			}
			set
			{
				Element.SetAttributeValue("autofocus", value);
			}
		}
		/// <summary>
		/// Depricated. Unavailable in browser.
		/// </summary>
		public virtual string Disabled
		{
			get
			{
				// This is likewise a presence-based attribute in HTML, so read its text rather
				// than expecting a parsed bool.
				return GetAttributeValue<string>("disabled");
			}
			set
			{
				Element.SetAttributeValue("disabled", value);
			}
		}
		/// <summary>
		/// A URI that specifies where the form is to be submitted. Overrides the action attribute of the containing Form for forms whose method is POST.
		/// </summary>
		public virtual string FormAction
		{
			get
			{
				// Nothing here resolves a relative URI against the form or the page.
				return GetAttributeValue<string>("formaction");
			}
			set
			{
				Element.SetAttributeValue("formaction", value);
			}
		}
		/// <summary>
		/// Media multi-part form type used to submit this form (overrides containing enclosing ase). Overrides the enctype attribute of the containing form.
		/// </summary>
		public virtual string FormEncType
		{
			get
			{
				// Text such as "multipart/form-data" is passed in and out unchanged.
				return GetAttributeValue<string>("formenctype");
			}
			set
			{
				Element.SetAttributeValue("formenctype", value);
			}
		}
		/// <summary>
		/// The name of a protocol (such as http or mailto) that determines how to submit the form to the server. Overrides the method attribute of the Form element for forms whose method is POST.
		/// 
		/// The valid attribute values are POST and GET, ignoring ASCII case. If this attribute is specified and has a valid attribute value, the attribute should set the form submission method. Otherwise, the default method to use is the GET method. (Attributes with invalid values fall back to the default method.)
		/// </summary>
		public virtual string FormMethod
		{
			get
			{
				return GetAttributeValue<string>("formmethod");
			}
			set
			{
				// The setter writes the text as given, so "post", "POST" or an invalid value all
				// reach the page unchanged; any fallback happens in the browser.
				Element.SetAttributeValue("formmethod", value);
			}
		}
		/// <summary>
		/// If the attribute is present, it indicates that the form is not to be validated during submission.
		/// </summary>
		public virtual string FormNoValidate
		{
			get
			{
				return GetAttributeValue<string>("formnovalidate");
			}
			set
			{
				Element.SetAttributeValue("formnovalidate", value);
			}
		}
		/// <summary>
		/// A name indicating where to display the response that is received after submitting the form. Overrides the target attribute of the form.
		/// </summary>
		public virtual string FormTarget
		{
			get
			{
				// Keywords such as "_blank" are returned as text; nothing here opens a window.
				return GetAttributeValue<string>("formtarget");
			}
			set
			{
				Element.SetAttributeValue("formtarget", value);
			}
		}
		/// <summary>
		/// Element identifier used on AcceptAttachments, Cancel methods and in script to refere to this element.
		/// </summary>
		public virtual string Name
		{
			get
			{
				// This reads from "name", which in HTML is the key the form submission uses for
				// this button's value; the id is a separate attribute.
				return GetAttributeValue<string>("name");
			}
			set
			{
				Element.SetAttributeValue("name", value);
			}
		}
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Specifies the type of button.
		/// </summary>
		public virtual string Type
		{
			get
			{
				// HTML uses "submit", "reset" and "button", but no check is made on the value set
				// here.
				return GetAttributeValue<string>("type");
			}
			set
			{
				Element.SetAttributeValue("type", value);
			}
		}
		/// <summary>
		/// Script value.
		/// </summary>
		public virtual string Value
		{
			get
			{
				// This reads the "value" attribute as text. In HTML, this is what is submitted
				// under Name when this button submits the form.
				return GetAttributeValue<string>("value");
			}
			set
			{
				Element.SetAttributeValue("value", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for buttontag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			get { return new string[] { "buttontag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new ButtonTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of ButtonTag</returns>
		public static implicit operator ButtonTag(string path) {
			// The conversion is implicit, so a path string assigned here is looked up at once, and
			// lookup exceptions reach the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of ButtonTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static ButtonTag FromPath(string path) {
			return new ButtonTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a ButtonTag instance from an Element. This does not make a copy, so changing the ButtonTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this ButtonTag should represent.</param>
		public static implicit operator ButtonTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of ButtonTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this ButtonTag should represent.</param>
		public static ButtonTag FromElement(Element element) {
			return new ButtonTag(element);
        }
	}
}
