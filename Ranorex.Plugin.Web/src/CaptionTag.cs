using Ranorex.Core;

namespace Ranorex
{
	/// <summary>
	/// Table caption. (x)html element: caption. Recommended capabilities: captionelement.
	/// </summary>
	public class CaptionTag : WebElement
    {
		/// <summary>
		/// This constructor intentionally left blank and protected. 
		/// </summary>
		protected CaptionTag()
		{
		}
		
		/// <summary>
		/// Public constructor used by Ranorex to instantiate CaptionTag based on an underlying Element.
		/// </summary>
		/// <param name="element">Underlying element for Web Element</param>
		public CaptionTag(Element element) : base(element) 
        {	
        }
		
		/// <summary>
		/// Horizontal alignment of text.
		/// </summary>
		public virtual string Align
		{
			get
			{
				// Text such as "top" or "bottom" is returned raw; no mapping to a type happens
				// here.
				return GetAttributeValue<string>("align");
			}
			set
			{
				// The value is written as given; the setter does not restrict it to known
				// keywords.
				Element.SetAttributeValue("align", value);
			}
		}
		/// <summary>
		/// Advisory title.
		/// </summary>
		public virtual string Title
		{
			get
			{
				// Title reads and writes the literal "title", and both sides must stay matched.
				return GetAttributeValue<string>("title");
			}
			set
			{
				Element.SetAttributeValue("title", value);
			}
		}
		/// <summary>
		/// Recommended Web Element capabilities for captiontag
		/// </summary>
		protected override string[] RequiredCapabilities
        {
			// There is one capability, "captiontag", in a new array per read.
			get { return new string[] { "captiontag" }; }
        }
		
		/// <summary>
		/// Converts a path string to a new CaptionTag instance.
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		/// <returns>New instance of CaptionTag</returns>
		public static implicit operator CaptionTag(string path) {
			// Because this conversion is implicit, a string assignment resolves the path right
			// away, and lookup exceptions surface there.
			return FromPath(path);
        }
		
		/// <summary>
		/// Creates a new instance of CaptionTag from a path using Element.FromPath(path).
		/// </summary>
		/// <param name="path">Path describing underlying element.</param>
		public static CaptionTag FromPath(string path) {
			return new CaptionTag(Element.FromPath(path));
        }
		
		/// <summary>
		/// Creates a CaptionTag instance from an Element. This does not make a copy, so changing the CaptionTag will change the underlying Element, and vice versa.
		/// </summary>
		/// <param name="element">Element already instantiated that this CaptionTag should represent.</param>
		public static implicit operator CaptionTag(Element element) {
			return FromElement(element);
		}
		
		/// <summary>
		/// Creates a new instance of CaptionTag based from an underlying Element instance.
		/// </summary>
		/// <param name="element">Element already instantiated that this CaptionTag should represent.</param>
		public static CaptionTag FromElement(Element element) {
			// Separate calls yield separate wrappers over one Element.
			return new CaptionTag(element);
        }
	}
}
