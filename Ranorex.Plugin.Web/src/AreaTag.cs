using System;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Image-map region. (x)html element: area. Recommended capabilities: areaelement.
	/// </summary>
	public class AreaTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AreaTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AreaTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AreaTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Alternate text.
		/// </summary>
		public virtual string Alt
		{
			get
			{
				return GetAttributeValue<string>("alt");
			}
			set
			{
				Element.SetAttributeValue("alt", value);
			}
		}
		/// <summary>
		/// The coords attribute gives the coordinates for the link, and tells Netscape what kind of "hot spot" you are defining (the shape attribute determines this).
		/// </summary>
		public virtual string Coords
		{
			get
			{
				// This is returned as one comma-separated string. For example, shape "circle" with
				// "50,50,25" means centre 50,50 and radius 25, and shape "rect" with "0,0,100,50"
				// means left, top, right, bottom.
				return GetAttributeValue<string>("coords");
			}
			set
			{
				Element.SetAttributeValue("coords", value);
			}
		}
		/// <summary>
		/// Language code of the linked resource.
		/// </summary>
		public virtual string HrefLang
		{
			get
			{
				// This is a language tag such as "en" or "de-AT"; nothing here validates it.
				return GetAttributeValue<string>("hreflang");
			}
			set
			{
				Element.SetAttributeValue("hreflang", value);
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
		/// A space-delimited list of URLs that will receive a “tracking ping” if someone follows this link.
		/// </summary>
		public virtual string Ping
		{
			get
			{
				// The URLs are space-delimited: splitting "/p1 /p2" on whitespace yields two URLs.
				return GetAttributeValue<string>("ping");
			}
			set
			{
				Element.SetAttributeValue("ping", value);
			}
		}
		/// <summary>
		/// Relationship between current document and linked resource.
		/// </summary>
		public virtual string Rel
		{
			get
			{
				return GetAttributeValue<string>("rel");
			}
			set
			{
				Element.SetAttributeValue("rel", value);
			}
		}
		/// <summary>
		/// The shape attribute tells Netscape what kind of “hot spot” you are defining. The possible values are rect, circle and poly; you shouldn't count on the user agent knowing what to do with anything else. The shape attribute defaults to rect if the attribute is left out. 
		/// </summary>
		public virtual string Shape
		{
			get
			{
				// The rect default applies in the browser. This getter only returns the attribute
				// text, so a missing attribute is not turned into "rect" here.
				return GetAttributeValue<string>("shape");
			}
			set
			{
				Element.SetAttributeValue("shape", value);
			}
		}
		/// <summary>
		/// Tab order.
		/// </summary>
		public virtual string Tabindex
		{
			get
			{
				// The value is kept as text, so one like "-1" must be parsed to an int before
				// comparing tab order.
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
				// The setter writes the text verbatim and makes no media-type format check.
				return GetAttributeValue<string>("type");
			}
			set
			{
				Element.SetAttributeValue("type", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for areatag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability returned is "areatag", and the array is recreated on each read.
			get { return new string[] { "areatag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AreaTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AreaTag</returns>
		public static implicit operator AreaTag(string path) {
			// The implicit string conversion runs the lookup at the assignment, so a path string
			// passed where an AreaTag is expected is resolved immediately.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AreaTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AreaTag FromPath(string path) {
			return new AreaTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AreaTag instance from an Element. This does not make a copy, so changing the AreaTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AreaTag should represent.</param>
		public static implicit operator AreaTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AreaTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AreaTag should represent.</param>
		public static AreaTag FromElement(Element element) {
			return new AreaTag(element);
        }
	}
}
