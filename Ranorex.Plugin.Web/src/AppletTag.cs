using System;
using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Depreciated. Script based application. Use <code>EmbedTag</code> or <code>ObjectTag</code> instead. (x)html element: applet. Recommended capabilities: appletelement.
	/// </summary>
	public class AppletTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected AppletTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate AppletTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public AppletTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// HTML alignment of element.
		/// </summary>
		public virtual string Align
		{
			get
			{
				// The value is read as raw text; values such as "left" or "middle" are not mapped
				// to any enum here.
				return GetAttributeValue<string>("align");
			}
			set
			{
				Element.SetAttributeValue("align", value);
			}
		}
		/// <summary>
		/// Text to display if applet cannot be displayed.
		/// </summary>
		public virtual string Alt
		{
			get
			{
				return GetAttributeValue<string>("alt");
			}
			set
			{
				// Setting Alt writes the value verbatim to the shared Element, so other wrappers
				// over it see the change.
				Element.SetAttributeValue("alt", value);
			}
		}
		/// <summary>
		/// Comma-delimited list of URLs containing classes.
		/// </summary>
		public virtual string Archive
		{
			get
			{
				// This comes back as one string, and a caller needing the list must split it. For
				// example, "a.jar,b.jar" splits on the comma into two entries.
				return GetAttributeValue<string>("archive");
			}
			set
			{
				Element.SetAttributeValue("archive", value);
			}
		}
		/// <summary>
		/// Applet class file (FQN).
		/// </summary>
		public virtual string Code
		{
			get
			{
				// The class name is returned as the helper gives it, with no resolution against
				// Codebase here.
				return GetAttributeValue<string>("code");
			}
			set
			{
				Element.SetAttributeValue("code", value);
			}
		}
		/// <summary>
		/// Base URL for applet classes.
		/// </summary>
		public virtual string Codebase
		{
			get
			{
				return GetAttributeValue<string>("codebase");
			}
			set
			{
				Element.SetAttributeValue("codebase", value);
			}
		}
		/// <summary>
		/// Applet height.
		/// </summary>
		public virtual string Height
		{
			get
			{
				// Height and Width are strings, not numbers, so a value like "200" must be parsed
				// before any arithmetic.
				return GetAttributeValue<string>("height");
			}
			set
			{
				Element.SetAttributeValue("height", value);
			}
		}
		/// <summary>
		/// Unique identifier for applet.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return GetAttributeValue<string>("name");
			}
			set
			{
				Element.SetAttributeValue("name", value);
			}
		}
		/// <summary>
		/// Serialized object resource.
		/// </summary>
		public virtual string Object
		{
			get
			{
				// Only the attribute text is read; nothing here loads or inspects the resource it
				// names.
				return GetAttributeValue<string>("object");
			}
			set
			{
				Element.SetAttributeValue("object", value);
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
		/// Applet width.
		/// </summary>
		public virtual string Width
		{
			get
			{
				return GetAttributeValue<string>("width");
			}
			set
			{
				Element.SetAttributeValue("width", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for applettag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// The capability returned is "applettag", and a new array is built on every read.
			get { return new string[] { "applettag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new AppletTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of AppletTag</returns>
		public static implicit operator AppletTag(string path) {
			// A path string assigned to this type is looked up right away, and exceptions from the
			// lookup reach the assignment.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of AppletTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static AppletTag FromPath(string path) {
			return new AppletTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a AppletTag instance from an Element. This does not make a copy, so changing the AppletTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this AppletTag should represent.</param>
		public static implicit operator AppletTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of AppletTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this AppletTag should represent.</param>
		public static AppletTag FromElement(Element element) {
			return new AppletTag(element);
        }
	}
}
