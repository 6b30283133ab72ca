using System;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Anchor; encompasses a link, or can be used to name a link. (x)html element: a. Recommended capabilities: aelement & linkelement.
	/// </summary>
	public class ATag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected ATag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate ATag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public ATag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// If this attribute is present (and refers to a valid link anchor name somewhere within the same document) there is a hyperlink from the current anchor or text to the referenced anchor or text. .
		/// </summary>
		public virtual string Href
		{
			get
			{
				// This getter does no resolution; a relative value like "#top" or "page.html" is
				// returned as whatever text the helper gives for "href".
				return GetAttributeValue<string>("href");
			}
			set
			{
				Element.SetAttributeValue("href", value);
			}
		}
		/// <summary>
		/// Type of device the resource is meant for.
		/// </summary>
		public virtual string Media
		{
			get
			{
				return GetAttributeValue<string>("media");
			}
			set
			{
				Element.SetAttributeValue("media", value);
			}
		}
		/// <summary>
		/// If this attribute is present, then the <code>&lt;a&gt;&lt;/a&gt;</code> tags define a named link that may itself be the destination of other links. 
		/// </summary>
		public virtual string Name
		{
			get
			{
				// This reads the "name" attribute, not the element's id; a link can have one
				// without the other.
				return GetAttributeValue<string>("name");
			}
			set
			{
				Element.SetAttributeValue("name", value);
			}
		}
		/// <summary>
		/// A space-delimited list of URLs. When a link is followed, the browser will send POST requests with the body PING to the URLs. Ignored if the hyperlink does not create an hyperlink to an external resource.
		/// </summary>
		public virtual string Ping
		{
			get
			{
				// This is one string holding space-separated URLs; "/a /b" splits into two
				// entries.
				return GetAttributeValue<string>("ping");
			}
			set
			{
				Element.SetAttributeValue("ping", value);
			}
		}
		/// <summary>
		/// Forward relationship between the document and the linked information/resource, expressed as keywords.
		/// </summary>
		public virtual string Rel
		{
			get
			{
				// Keywords are space-separated in a single string, so "nofollow noopener" holds
				// two; no parsing is done here.
				return GetAttributeValue<string>("rel");
			}
			set
			{
				Element.SetAttributeValue("rel", value);
			}
		}
		/// <summary>
		/// Reverse relationship between the document and the linked information/resource, expressed as keywords.
		/// </summary>
		public virtual string Rev
		{
			get
			{
				// This reads the "rev" attribute, the reverse counterpart of Rel, as raw keyword
				// text.
				return GetAttributeValue<string>("rev");
			}
			set
			{
				Element.SetAttributeValue("rev", value);
			}
		}
		/// <summary>
		/// Tab order.
		/// </summary>
		public virtual string Tabindex
		{
			get
			{
				// The value is text, not a number, so "-1" and "0" must be parsed before
				// comparing.
				return GetAttributeValue<string>("tabindex");
			}
			set
			{
				Element.SetAttributeValue("tabindex", value);
			}
		}
		/// <summary>
		/// Target window or frame where the resource will be loaded.
		/// </summary>
		public virtual string Target
		{
			get
			{
				// Values like "_blank" are returned as text; nothing here opens or checks a
				// window.
				return GetAttributeValue<string>("target");
			}
			set
			{
				Element.SetAttributeValue("target", value);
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
		/// Advisory media type of the linked resource.
		/// </summary>
		public virtual string Type
		{
			get
			{
				return GetAttributeValue<string>("type");
			}
			set
			{
				Element.SetAttributeValue("type", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for atag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// Only "atag" is listed, as one entry in a new array on each read.
			get { return new string[] { "atag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new ATag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of ATag</returns>
		public static implicit operator ATag(string path) {
			// Because this operator is implicit, passing a string where an ATag is expected looks
			// the path up at that point.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of ATag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static ATag FromPath(string path) {
			return new ATag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a ATag instance from an Element. This does not make a copy, so changing the ATag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this ATag should represent.</param>
		public static implicit operator ATag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of ATag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this ATag should represent.</param>
		public static ATag FromElement(Element element) {
			return new ATag(element);
        }
	}
}
